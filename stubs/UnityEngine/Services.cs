// Stand-in for the Unity engine (no Unity here): clock, keys, prefs, log, application and screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static int frameCount { get; private set; }
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        /// <summary>
        /// This stub gives the same value as deltaTime, with no smoothing, whereas Unity returns a
        /// smoothed average of recent frame times.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get; private set; }
        /// <summary>Never below 0.0001 s, as in Unity, so a slowed clock still takes few steps a frame.</summary>
        public static float fixedDeltaTime { get { return fixedStep; } set { fixedStep = Math.Max(0.0001f, value); } }
        static float fixedStep = 0.02f;
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            deltaTime = seconds * timeScale;
            realtimeSinceStartup += seconds;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
        }
        internal static void LevelLoaded() { timeSinceLevelLoad = 0; }
        internal static void Reset()
        {
            frameCount = 0; time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = timeSinceLevelLoad = 0;
            fixedDeltaTime = 0.02f; timeScale = 1f;
        }
    }

    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly List<(KeyCode key, bool press)> queued = new List<(KeyCode, bool)>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static string[] joysticks = new string[0];

        /// <summary>Host side: the key goes down at the start of the next frame.</summary>
        public static void Press(KeyCode key) { queued.Add((key, true)); }
        /// <summary>Host side: the key comes up at the start of the next frame.</summary>
        public static void Release(KeyCode key) { queued.Add((key, false)); }
        /// <summary>Host side: a joystick or virtual axis holds this value until it is set again.</summary>
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        /// <summary>Host side: the joysticks attached (none unless the host says so).</summary>
        public static void SetJoysticks(params string[] names) { joysticks = names; }

        internal static void NextFrame()
        {
            down.Clear(); up.Clear();
            foreach (var (key, press) in queued)
            {
                if (press && held.Add(key)) down.Add(key);
                if (!press && held.Remove(key)) up.Add(key);
            }
            queued.Clear();
        }
        internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); queued.Clear(); axes.Clear(); joysticks = new string[0]; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        /// <summary>The letters typed this frame: those of the letter keys that went down.</summary>
        public static string inputString { get { return string.Concat(down.Where(k => k >= KeyCode.A && k <= KeyCode.Z).Select(k => (char)k)); } }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        /// <summary>Unity's project axes and buttons are not set up here: unknown names read 0 and false.</summary>
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        /// <summary>
        /// Every button reads false here, whatever name is given, whereas Unity throws an
        /// ArgumentException for a button name that is not set up in the project.
        /// </summary>
        public static bool GetButton(string buttonName) { return false; }
        public static bool GetButtonDown(string buttonName) { return false; }
        public static string[] GetJoystickNames() { return joysticks; }
        public static Vector3 mousePosition { get; set; }
        public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.Unknown; } }
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException(nameof(index)); }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Kept in the file that the environment variable GAME_PREFS names (prefs.json beside the program otherwise).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("GAME_PREFS") ?? Path.Combine(AppContext.BaseDirectory, "prefs.json"); }
        }
        static Dictionary<string, object> Values { get { if (values == null) Reload(); return values; } }

        internal static void Reload()
        {
            values = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return;
            var stored = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath));
            foreach (var kv in stored)
                values[kv.Key] = kv.Value[0] == "int" ? int.Parse(kv.Value[1])
                    : kv.Value[0] == "float" ? float.Parse(kv.Value[1], System.Globalization.CultureInfo.InvariantCulture)
                    : (object)kv.Value[1];
        }

        public static void Save()
        {
            var stored = Values.ToDictionary(kv => kv.Key, kv => new[] {
                kv.Value is int ? "int" : kv.Value is float ? "float" : "string",
                kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString() });
            File.WriteAllText(FilePath, JsonSerializer.Serialize(stored));
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
    }

    public static class Debug
    {
        /// <summary>False, as in a released player.</summary>
        public static bool isDebugBuild { get; set; }
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.Out.WriteLine(message); }
        public static void LogError(object message) { Console.Out.WriteLine(message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
    }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer, IPhonePlayer, Android }

    public class AsyncOperation : YieldInstruction
    {
        static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
        public bool isDone { get; private set; }
        /// <summary>
        /// Progress jumps straight from 0 to 1 here, and allowSceneActivation is stored but never
        /// read, whereas in Unity progress rises gradually and a false allowSceneActivation holds
        /// the load at 0.9 until it is set true.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public bool allowSceneActivation { get; set; } = true;
        internal AsyncOperation() { loading.Add(this); }
        internal static void CompleteAll() { foreach (AsyncOperation op in loading) op.isDone = true; loading.Clear(); }
    }

    public static class Application
    {
        public static bool runInBackground { get; set; }
        /// <summary>
        /// A fixed value here whatever the host system is, unlike Unity, which reports the platform
        /// that is actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static int loadedLevel { get { return Engine.LoadedLevel; } }
        public static string loadedLevelName { get { return Engine.LoadedLevelName; } }
        /// <summary>The level changes at the end of the current frame.</summary>
        public static void LoadLevel(int index) { Engine.RequestLevel(index); }
        public static void LoadLevel(string name) { Engine.RequestLevel(Engine.SceneIndex(name)); }
        public static AsyncOperation LoadLevelAsync(int index) { LoadLevel(index); return new AsyncOperation(); }
        public static AsyncOperation LoadLevelAsync(string name) { LoadLevel(name); return new AsyncOperation(); }
        public static void Quit() { PlayerPrefs.Save(); Engine.QuitRequested = true; }
        /// <summary>No browser here: prints the address it would open.</summary>
        public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL " + url); }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; }
        public static bool lockCursor { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static Resolution[] resolutions
        {
            // This stub always returns the same four modes, unlike Unity, which lists the modes
            // the monitor supports.
            get { return new[] { R(800, 600), R(1024, 768), R(1280, 720), R(1920, 1080) }; }
        }
        public static Resolution currentResolution { get { return R(width, height); } }
        static Resolution R(int w, int h) { return new Resolution { width = w, height = h, refreshRate = 60 }; }
        /// <summary>
        /// This stub applies the new size at once, so width and height change in the same frame,
        /// whereas in Unity the switch takes effect only when the current frame is finished.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        internal static void Reset() { SetResolution(1280, 720, false); }
    }

    public static class SystemInfo
    {
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return "PC"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>Reads Assets/Resources beside the program; text files come back as TextAsset.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, path + ".*", SearchOption.TopDirectoryOnly).FirstOrDefault();
            if (file == null || !systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            return new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) };
        }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
    }
}
