// Stand-in for the Unity engine's PlayerPrefs: kept in playerprefs.json under persistentDataPath, so they survive a restart.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        static Store store;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        // Loaded on first use, and again whenever persistentDataPath (GAME_DATA) has changed.
        static Store Data
        {
            get
            {
                string path = FilePath;
                if (store == null || path != loadedFrom)
                {
                    store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path), options) : new Store();
                    loadedFrom = path;
                }
                return store;
            }
        }

        // Forgets what is in memory: the next call reads the file again, as a restarted program would.
        public static void Reload() { store = null; }

        static void Set<T>(Dictionary<string, T> into, string key, T value)
        {
            Store s = Data;
            s.ints.Remove(key); s.floats.Remove(key); s.strings.Remove(key);
            into[key] = value;
            // Every set rewrites the whole file at once, whereas Unity keeps changes in memory
            // until Save is called or the application quits.
            Save();
        }
        static T Get<T>(Dictionary<string, T> from, string key, T defaultValue) { T v; return from.TryGetValue(key, out v) ? v : defaultValue; }

        public static void SetInt(string key, int value) { Set(Data.ints, key, value); }
        public static void SetFloat(string key, float value) { Set(Data.floats, key, value); }
        public static void SetString(string key, string value) { Set(Data.strings, key, value); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(Data.ints, key, defaultValue); }
        public static float GetFloat(string key, float defaultValue) { return Get(Data.floats, key, defaultValue); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(Data.strings, key, defaultValue); }
        public static bool HasKey(string key) { Store s = Data; return s.ints.ContainsKey(key) || s.floats.ContainsKey(key) || s.strings.ContainsKey(key); }
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, options)); }
    }
}
