// Stand-in for Unity's runtime services (not the engine itself): Debug to standard output, Time,
// Application paths, Screen, PlayerPrefs in a file, Resources from the build output's Resources
// folder and the registered prefabs, and JsonUtility handing on to LitJson.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception e) => Console.WriteLine("Exception: " + e);
    }

    public static class Time
    {
        public static float deltaTime => Engine.FrameTime;
        public static float time => (float)Engine.time;
        public static int frameCount => Engine.frameCount;
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The build output folder.</summary>
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');

        /// <summary>GAME_DATA_DIR, else a folder in the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WitchHuntCardGame");
                Directory.CreateDirectory(dir);
                return dir.TrimEnd('/', '\\');
            }
        }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1920 by 1080 here. Unity reports the size of the current window or
        /// screen.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    /// <summary>Kept as JSON in PlayerPrefs.json under persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static Dictionary<string, string> Values
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (values == null || loadedFrom != file)
                {
                    loadedFrom = file;
                    values = File.Exists(file)
                        ? LitJson.JsonMapper.ToObject<Dictionary<string, string>>(File.ReadAllText(file))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        internal static void Reload() => values = null;

        static void Set(string key, string value)
        {
            Values[key] = value;
            File.WriteAllText(loadedFrom, LitJson.JsonMapper.ToJson(values));
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out var v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : defaultValue;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        /// <summary>Text assets from dataPath/Resources/name.json; GameObjects from the registered prefabs.</summary>
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset))
            {
                // Only a .json file is looked for. Unity's Resources also loads text assets from
                // .txt and other text files.
                var file = Path.Combine(Application.dataPath, "Resources", path + ".json");
                return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = path } : null;
            }
            if (type == typeof(GameObject)) return Engine.LoadPrefab(path);
            // Any other type gives null here, where Unity would load sprites, materials and other
            // assets.
            return null;
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Unity's JsonUtility writes public and SerializeField fields but no properties. LitJson's
        /// mapper, used here, writes public properties as well.
        /// </summary>
        public static string ToJson(object obj) => LitJson.JsonMapper.ToJson(obj);
        public static T FromJson<T>(string json) => LitJson.JsonMapper.ToObject<T>(json);
    }
}
