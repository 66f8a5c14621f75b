using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test on a clean engine with its own prefs file.</summary>
static class Fresh
{
    public static string Start()
    {
        string prefs = Path.Combine(Path.GetTempPath(), "game-prefs-" + Guid.NewGuid() + ".json");
        Environment.SetEnvironmentVariable("GAME_PREFS", prefs);
        Engine.Reset();
        return prefs;
    }

    /// <summary>Runs frames, calling the input manager's Update each frame as GameManager does.</summary>
    public static void Frames(InputManager input, int count = 1)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame();
            input.Update();
        }
    }
}
