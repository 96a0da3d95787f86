// Stand-in for the Unity engine: Time, Input, Screen, Application, SystemInfo, Debug,
// PlayerPrefs, Resources and scene loading, written from what the game's scripts call. The host
// (Host.cs) advances time, sets the input for each frame and performs the scene loads.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        static float scale = 1;
        public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }
        /// <summary>
        /// A fixed sixtieth of a second scaled by timeScale, the same for every host frame; Unity
        /// measures the real time between frames.
        /// </summary>
        public static float deltaTime => scale / 60f;
        public static float smoothDeltaTime => scale / 60f;
        public static float time => (float)now;
    }

    public enum KeyCode { None = 0, Escape = 27, Space = 32 }

    public static class Input
    {
        internal static Vector3 pos, nextPos;
        internal static bool down, held, nextDown, nextHeld;
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();
        internal static GameObject pressedUI, nextPressed;

        public static Vector3 mousePosition => pos;
        /// <summary>
        /// Always zero, because this stub has no touches; Unity reports touches on touch devices.
        /// </summary>
        public static int touchCount => 0;
        /// <summary>
        /// Only the left button (0) can ever be down; Unity also reports the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        // As in Unity, the button also counts as held on the frame it goes down.
        public static bool GetMouseButton(int button) => button == 0 && (down || held);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        internal static void BeginFrame()
        {
            pos = nextPos; down = nextDown; held = nextHeld; pressedUI = nextPressed;
            (keys, nextKeys) = (nextKeys, keys);
            nextKeys.Clear();
            nextDown = nextHeld = false;
            nextPressed = null;
        }
        internal static void EndFrame()
        {
            down = held = false;
            keys.Clear();
            pressedUI = null;
        }
        internal static void Reset()
        {
            EndFrame();
            pos = nextPos = Vector3.zero;
            nextDown = nextHeld = false;
            nextKeys.Clear();
            nextPressed = null;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public enum SystemLanguage { English = 10, German = 15, Unknown = 42 }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static void Quit() => Host.QuitRequested = true;
        // German when the process's LANG starts with "de", else English.
        public static SystemLanguage systemLanguage =>
            (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("de", StringComparison.OrdinalIgnoreCase)
                ? SystemLanguage.German : SystemLanguage.English;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// The megabytes the .NET garbage collector reports as available, not the device's RAM size
        /// that Unity reports.
        /// </summary>
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Log.Add(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Host.Log.Add("Warning: " + (message?.ToString() ?? "Null"));
        public static void LogError(object message) => Host.Log.Add("Error: " + (message?.ToString() ?? "Null"));
    }

    // Kept in a text file, one "type<TAB>key<TAB>value" a line: $PLAYERPREFS, else
    // playerprefs.txt in the working folder. Read on first access, written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PLAYERPREFS");
                return string.IsNullOrEmpty(p) ? Path.Combine(Environment.CurrentDirectory, "playerprefs.txt") : p;
            }
        }

        internal static void Unload() => values = null;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return values;
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    string[] p = line.Split('\t');
                    if (p.Length != 3) continue;
                    string key = Unescape(p[1]), val = Unescape(p[2]);
                    if (p[0] == "int" && int.TryParse(val, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) values[key] = i;
                    else if (p[0] == "float" && float.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) values[key] = f;
                    else if (p[0] == "string") values[key] = val;
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Values[key] = value; Save(); }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in Values)
            {
                string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
                string val = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(val)).Append('\n');
            }
            string path = Path.GetFullPath(FilePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, sb.ToString());
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }

    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        // Text assets only: Resources/<path>.txt beside the game's assembly, or null.
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The load happens at the end of the frame, after that frame's Destroys.
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Host.LoadAsync(sceneBuildIndex);
    }
}
