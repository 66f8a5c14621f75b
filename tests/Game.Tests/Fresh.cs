using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test on a clean engine with its own prefs file.</summary>
static class Fresh
{
    /// <summary>The game's static fields as a new process has them, taken before any test runs the game.</summary>
    static readonly List<(System.Reflection.FieldInfo field, object value)> statics = typeof(GameManager).Assembly.GetTypes()
        .Where(t => !t.ContainsGenericParameters)
        .SelectMany(t => t.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
        .Where(f => !f.IsLiteral && !f.IsInitOnly && !f.Name.StartsWith("<>"))
        .Select(f => (f, f.GetValue(null))).ToList();

    public static string Start()
    {
        string prefs = Path.Combine(Path.GetTempPath(), "game-prefs-" + Guid.NewGuid() + ".json");
        Environment.SetEnvironmentVariable("GAME_PREFS", prefs);
        foreach (var (field, value) in statics)
            field.SetValue(null, value is System.Collections.ICollection && !value.GetType().IsArray ? Activator.CreateInstance(value.GetType()) : value);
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

/// <summary>A test that drives the host's commands on the Bar scene, with prefs of its own.</summary>
public abstract class HostTest : IDisposable
{
    protected readonly StringWriter output = new StringWriter(), errors = new StringWriter();
    readonly TextWriter console = Console.Out, consoleErrors = Console.Error;
    protected Host.Player player;

    protected HostTest()
    {
        Fresh.Start();
        Console.SetOut(output);
        Console.SetError(errors);
        player = new Host.Player(output);
    }

    public void Dispose() { Console.SetOut(console); Console.SetError(consoleErrors); }

    /// <summary>Runs each command and its frames; returns what they printed.</summary>
    protected string Run(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (string command in commands)
        {
            Xunit.Assert.True(player.Execute(command));
            do player.Frame(); while (player.WaitFrames > 0);
        }
        return output.ToString();
    }

    /// <summary>Starts the program again on the same prefs, as a restart does.</summary>
    protected void Restart()
    {
        PlayerPrefs.Save();
        Engine.Reset();
        player = new Host.Player(output);
    }

    protected static Title Title { get { return GameManager.Inst.title; } }
}
