// Stand-in for Unity's static services: Time, Input, Screen, Application, Debug, PlayerPrefs,
// Resources, JsonUtility and Social (the sign-in stand-in for Google Play Games).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return (float)Engine.TimeNow; } }
        public static float deltaTime { get { return Engine.FrameTime; } }
        public static int frameCount { get { return Engine.frameCount; } }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        internal Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public enum KeyCode { None, Escape, P, O, U, I, UpArrow, DownArrow, LeftArrow, RightArrow, Space, Return }

    /// <summary>Input of the current frame, as the host injects it.</summary>
    public static class Input
    {
        internal static readonly List<Touch> touches = new List<Touch>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysHeld = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        internal static bool mouseUp;

        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

        internal static void EndFrame()
        {
            touches.Clear(); keysDown.Clear(); keysUp.Clear(); mouseUp = false;
        }

        internal static void Clear() { EndFrame(); keysHeld.Clear(); }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        internal const int SystemSetting = -2;
    }

    /// <summary>A phone's screen: 1080 x 1920 at 420 dpi.</summary>
    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
        public static float dpi = 420;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public enum SystemLanguage { Portuguese, English, Spanish, French, German, Italian, Unknown }

    public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer, WindowsPlayer, LinuxPlayer }

    public static class Application
    {
        public static string version = "1.0";
        public static RuntimePlatform platform = RuntimePlatform.Android;

        /// <summary>The device language, from LANG (pt, en, es, fr, de, it; anything else is Unknown).</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = (Environment.GetEnvironmentVariable("LANG") ?? "").ToLowerInvariant();
                if (lang.StartsWith("pt")) return SystemLanguage.Portuguese;
                if (lang.StartsWith("en")) return SystemLanguage.English;
                if (lang.StartsWith("es")) return SystemLanguage.Spanish;
                if (lang.StartsWith("fr")) return SystemLanguage.French;
                if (lang.StartsWith("de")) return SystemLanguage.German;
                if (lang.StartsWith("it")) return SystemLanguage.Italian;
                return SystemLanguage.Unknown;
            }
        }

        public static void Quit()
        {
            Debug.Log("[Application] quit");
            PlayerPrefs.Save();
            Engine.quitRequested = true;
        }
    }

    public static class Debug
    {
        static void Write(string line)
        {
            Engine.log.Add(line);
            Console.WriteLine(line);
        }
        public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Write("Warning: " + message); }
        public static void LogError(object message) { Write("Error: " + message); }
    }

    /// <summary>Kept in the file the host names, or in memory when there is none.</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store = new Store();
        static string file;

        internal static void Open(string path)
        {
            file = path;
            store = path != null && File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
        }

        static void Remove(string key) { store.ints.Remove(key); store.floats.Remove(key); store.strings.Remove(key); }

        public static int GetInt(string key, int defaultValue = 0) { int v; return store.ints.TryGetValue(key, out v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { float v; return store.floats.TryGetValue(key, out v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { string v; return store.strings.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Remove(key); store.ints[key] = value; }
        public static void SetFloat(string key, float value) { Remove(key); store.floats[key] = value; }
        public static void SetString(string key, string value) { Remove(key); store.strings[key] = value; }
        public static bool HasKey(string key) { return store.ints.ContainsKey(key) || store.floats.ContainsKey(key) || store.strings.ContainsKey(key); }
        public static void DeleteKey(string key) { Remove(key); }
        public static void DeleteAll() { store = new Store(); }
        public static void Save()
        {
            if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(store));
        }
    }

    public class TextAsset : Object
    {
        public string text;
        internal TextAsset(string text) { this.text = text; }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        /// <summary>TextAssets come from the Resources folder beside the build; GameObjects are
        /// the prefabs the scene registers.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
                if (Directory.Exists(dir))
                    foreach (string f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
                        return (T)(Object)new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) };
                return null;
            }
            return Engine.LoadResource(path) as T;
        }

        public static void UnloadUnusedAssets() { }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    /// <summary>The local user signs in; scores and achievements are kept and printed.</summary>
    public static class Social
    {
        class LocalUser : SocialPlatforms.ILocalUser
        {
            public bool authenticated { get; set; }
            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Debug.Log("[Social] signed in");
                callback(true);
            }
        }

        static readonly LocalUser user = new LocalUser();
        static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        static readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

        public static SocialPlatforms.ILocalUser localUser { get { return user; } }

        internal static void Reset() { user.authenticated = false; scores.Clear(); achievements.Clear(); }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            scores[board] = score;
            Debug.Log("[Social] score " + score + " on " + board);
            callback(true);
        }

        public static void ReportProgress(string id, double progress, Action<bool> callback)
        {
            achievements[id] = progress;
            Debug.Log("[Social] achievement " + id + " " + progress + "%");
            callback(true);
        }

        public static void ShowAchievementsUI() { Debug.Log("[Social] achievements UI: " + string.Join(", ", achievements.Keys)); }
        public static void ShowLeaderboardUI() { Debug.Log("[Social] leaderboard UI: " + string.Join(", ", scores.Keys)); }
    }
}
