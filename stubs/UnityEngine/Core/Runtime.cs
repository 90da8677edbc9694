// Stand-in for Unity's Time, Application, Debug, PlayerPrefs and Screen: driven by the host, no device.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// These follow the host-driven clocks rather than wall time or level loads:
        /// realtimeSinceStartup only moves with unscaledTime, timeSinceLevelLoad and fixedTime
        /// equal time and are never reset by a scene load, and smoothDeltaTime is just deltaTime
        /// without smoothing.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time;
        public static float smoothDeltaTime => deltaTime;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime => time;
        public static int frameCount { get; private set; }

        internal static void Reset() { deltaTime = time = unscaledDeltaTime = unscaledTime = 0f; timeScale = 1f; fixedDeltaTime = 0.02f; frameCount = 0; }
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt; unscaledTime += dt;
            deltaTime = dt * timeScale; time += deltaTime;
        }
    }

    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor = 7, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static int targetFrameRate { get; set; } = -1;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        static string s_persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-stand-in");
        // The player's save folder always exists.
        public static string persistentDataPath { get { Directory.CreateDirectory(s_persistentDataPath); return s_persistentDataPath; } set { s_persistentDataPath = value; } }
        public static string dataPath => AppDomain.CurrentDomain.BaseDirectory;
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        /// <summary>
        /// Platform and version are fixed values here, while Unity reports the running device and
        /// the build's version.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string version => "1.0";
        public static bool quitRequested { get; internal set; }
        public static event Action quitting;
        public static void Quit() { quitRequested = true; quitting?.Invoke(); }
        public static bool CanStreamedLevelBeLoaded(string levelName) { return SceneManagement.SceneManager.s_builders.ContainsKey(levelName); }
        /// <summary>
        /// Only logs the address, while Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
        internal static void Reset() { quitRequested = false; quitting = null; systemLanguage = SystemLanguage.English; targetFrameRate = -1; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static readonly List<string> errors = new List<string>();
        public static bool isDebugBuild => true;
        static void Write(string kind, object message) { Console.Error.WriteLine("[" + kind + "] " + message); }
        public static void Log(object message) { Write("Log", message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { errors.Add(message?.ToString()); Write("Error", message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception e) { errors.Add(e.ToString()); Write("Exception", e); }
        public static void LogException(Exception e, Object context) { LogException(e); }
        public static void Assert(bool condition, object message = null) { if (!condition) LogError("Assertion failed " + message); }
        /// <summary>
        /// DrawLine, DrawRay and Break do nothing in this stub, while Unity draws in the scene view
        /// and pauses the editor.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f) { }
        public static void Break() { }
    }

    // Kept in one plain JSON file in the folder the host is started with; in memory only without one.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();
        static string s_file;
        internal static void Reset(string folder)
        {
            s_values.Clear();
            s_file = folder == null ? null : Path.Combine(folder, "PlayerPrefs.json");
            if (s_file == null || !File.Exists(s_file)) return;
            foreach (var pair in JsonConvert.DeserializeObject<Dictionary<string, JValue>>(File.ReadAllText(s_file)))
                s_values[pair.Key] = pair.Value.Type == JTokenType.Integer ? (int)pair.Value : pair.Value.Type == JTokenType.Float ? (float)pair.Value : (object)(string)pair.Value;
        }
        /// <summary>
        /// Each change rewrites the file at once, while Unity keeps changes in memory until Save or
        /// quit.
        /// </summary>
        static void Set(string key, object value) { s_values[key] = value; Save(); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static string GetString(string key, string defaultValue = "") { return s_values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return s_values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static int GetInt(string key, int defaultValue = 0) { return s_values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static bool HasKey(string key) { return s_values.ContainsKey(key); }
        public static void DeleteKey(string key) { s_values.Remove(key); Save(); }
        public static void DeleteAll() { s_values.Clear(); Save(); }
        public static void Save()
        {
            if (s_file == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(s_file));
            File.WriteAllText(s_file, JsonConvert.SerializeObject(s_values));
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }
    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }
    public sealed class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        /// <summary>
        /// The dpi is fixed at 96, while Unity reports the display's real value or 0 when unknown.
        /// </summary>
        public static float dpi => 96f;
        public static bool fullScreen { get; set; } = true;
        public static FullScreenMode fullScreenMode { get; set; }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        public static Resolution[] resolutions { get; set; } =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        /// <summary>
        /// The preferred refresh rate is ignored in this stub.
        /// </summary>
        public static void SetResolution(int w, int h, bool full, int preferredRefreshRate) { SetResolution(w, h, full); }
        public static void SetResolution(int w, int h, FullScreenMode mode) { SetResolution(w, h, mode != FullScreenMode.Windowed); fullScreenMode = mode; }
        internal static void Reset() { width = 1920; height = 1080; fullScreen = true; sleepTimeout = SleepTimeout.SystemSetting; }
    }
}
