// Stands in for Unity's static services: Application, Screen, Time, Debug, PlayerPrefs, JsonUtility, attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>Environment variable GAME_DATA_DIR, else a "game-data" folder in the temp folder; created if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "game-data");
                dir = dir.TrimEnd(Path.DirectorySeparatorChar);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        /// <summary>
        /// Fixed at false, unlike Unity, which gives true when running inside the Editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable with fixed defaults here, unlike Unity, where width and height are read-only
        /// and follow the actual screen.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class Time
    {
        public static float deltaTime { get { return Engine.deltaTime; } }
    }

    /// <summary>Logs go to standard error (standard output is the player's screen).</summary>
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Log("Warning: " + message); }
        public static void LogError(object message) { Log("Error: " + message); }
        /// <summary>
        /// The context object is ignored; Unity uses it to point at that object from the Editor
        /// console.
        /// </summary>
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception)
        {
            StandInHost.loggedExceptions.Add(exception);
            Log("Exception: " + exception);
        }
    }

    /// <summary>Kept in playerprefs.json in Application.persistentDataPath, written at every change.</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }
        static Store store;
        static string file { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
        static Store s
        {
            get
            {
                if (store == null) store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
                return store;
            }
        }
        internal static void Forget() { store = null; }

        static T Get<T>(Dictionary<string, T> d, string key, T defaultValue) { T v; return d.TryGetValue(key, out v) ? v : defaultValue; }
        static void Set<T>(Dictionary<string, T> d, string key, T value) { DeleteKey(key); d[key] = value; Save(); }

        public static float GetFloat(string key, float defaultValue = 0) { return Get(s.floats, key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(s.strings, key, defaultValue); }
        public static void SetFloat(string key, float value) { Set(s.floats, key, value); }
        public static void SetString(string key, string value) { Set(s.strings, key, value); }
        public static void DeleteKey(string key) { s.floats.Remove(key); s.strings.Remove(key); }
        public static void Save() { if (store != null) File.WriteAllText(file, JsonSerializer.Serialize(store)); }
    }

    /// <summary>Public fields, as Unity's JsonUtility reads and writes them.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// Unlike Unity's JsonUtility, this also fills public properties and leaves private
        /// SerializeField fields unset.
        /// </summary>
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class MultilineAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}

namespace UnityEngine
{
    public enum SystemLanguage { English = 10, French = 14 }
}
