// Stand-in for the Unity engine: PlayerPrefs, kept in Host.DataPath/PlayerPrefs.json.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public sealed partial class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static readonly object gate = new object();

        static string FilePath => Path.Combine(StandIn.Host.DataPath, "PlayerPrefs.json");
        static Store S
        {
            get
            {
                if (store != null) return store;
                try { store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) ?? new Store() : new Store(); }
                catch (JsonException) { Debug.LogWarning("PlayerPrefs: " + FilePath + " is unreadable, starting empty"); store = new Store(); }
                return store;
            }
        }
        static void Write()
        {
            Directory.CreateDirectory(StandIn.Host.DataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(S));
        }
        /// <summary>
        /// Each Set rewrites PlayerPrefs.json at once, while Unity keeps changes in memory and
        /// writes them to disk only on Save or when the application quits.
        /// </summary>
        static void Set<T>(Dictionary<string, T> d, string key, T value)
        {
            lock (gate)
            {
                Drop(key);
                d[key] = value;
                Write();
            }
        }
        static void Drop(string key) { S.floats.Remove(key); S.strings.Remove(key); }
        static T Get<T>(Dictionary<string, T> d, string key, T defaultValue)
        {
            lock (gate) return key != null && d.TryGetValue(key, out var v) ? v : defaultValue;
        }

        public static void SetFloat(string key, float value) => Set(S.floats, key, value);
        public static void SetString(string key, string value) => Set(S.strings, key, value ?? "");
        public static float GetFloat(string key, float defaultValue) => Get(S.floats, key, defaultValue);
        public static string GetString(string key) => Get(S.strings, key, "");
        public static string GetString(string key, string defaultValue) => Get(S.strings, key, defaultValue);
        public static void DeleteKey(string key)
        {
            if (key == null) return;
            lock (gate) { Drop(key); Write(); }
        }
        public static void Save()
        {
            lock (gate) Write();
        }

        internal static void Reset()
        {
            lock (gate) store = null;
        }
    }
}
