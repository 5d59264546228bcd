// Stand-in for the Unity engine (UnityEngine.PlayerPrefs): ints, floats and strings by key, read lazily
// from PlayerPrefs.json under persistentDataPath and written there by Save (and Application.Quit).
// Player.Reset drops what is in memory, so the next read loads the file again.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        private static readonly object gate = new object();
        private static Store store;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Store Loaded
        {
            get
            {
                if (store == null)
                {
                    store = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) ?? new Store()
                        : new Store();
                }
                return store;
            }
        }

        public static void SetInt(string key, int value) { lock (gate) { Remove(key); Loaded.ints[key] = value; } }
        public static void SetFloat(string key, float value) { lock (gate) { Remove(key); Loaded.floats[key] = value; } }
        public static void SetString(string key, string value) { lock (gate) { Remove(key); Loaded.strings[key] = value; } }

        public static int GetInt(string key, int defaultValue = 0)
        {
            lock (gate) { return Loaded.ints.TryGetValue(key, out var value) ? value : defaultValue; }
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            lock (gate) { return Loaded.floats.TryGetValue(key, out var value) ? value : defaultValue; }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            lock (gate) { return Loaded.strings.TryGetValue(key, out var value) ? value : defaultValue; }
        }

        public static bool HasKey(string key)
        {
            lock (gate) { return Loaded.ints.ContainsKey(key) || Loaded.floats.ContainsKey(key) || Loaded.strings.ContainsKey(key); }
        }

        public static void DeleteKey(string key) { lock (gate) { Remove(key); } }

        public static void Save()
        {
            lock (gate)
            {
                if (store != null)
                {
                    File.WriteAllText(FilePath, JsonConvert.SerializeObject(store, Formatting.Indented));
                }
            }
        }

        private static void Remove(string key)
        {
            Loaded.ints.Remove(key);
            Loaded.floats.Remove(key);
            Loaded.strings.Remove(key);
        }

        internal static void ClearCache() { lock (gate) { store = null; } }
    }
}
