// Stand-in for the engine's UnityEngine.PlayerPrefs: ints, floats and strings kept in PlayerPrefs.json under persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        private static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { WriteIndented = true, NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals };
        private static Store s_store;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Store Data
        {
            get
            {
                if (s_store == null)
                {
                    s_store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), s_options) : new Store();
                }
                return s_store;
            }
        }

        public static bool HasKey(string a_key)
        {
            return Data.ints.ContainsKey(a_key) || Data.floats.ContainsKey(a_key) || Data.strings.ContainsKey(a_key);
        }

        public static int GetInt(string a_key, int a_default = 0)
        {
            return Data.ints.TryGetValue(a_key, out int v) ? v : a_default;
        }

        public static float GetFloat(string a_key, float a_default = 0f)
        {
            return Data.floats.TryGetValue(a_key, out float v) ? v : a_default;
        }

        public static string GetString(string a_key, string a_default = "")
        {
            return Data.strings.TryGetValue(a_key, out string v) ? v : a_default;
        }

        public static void SetInt(string a_key, int a_value)
        {
            Remove(a_key);
            Data.ints[a_key] = a_value;
            Save();
        }

        public static void SetFloat(string a_key, float a_value)
        {
            Remove(a_key);
            Data.floats[a_key] = a_value;
            Save();
        }

        public static void SetString(string a_key, string a_value)
        {
            Remove(a_key);
            Data.strings[a_key] = a_value ?? string.Empty;
            Save();
        }

        private static void Remove(string a_key)
        {
            Data.ints.Remove(a_key);
            Data.floats.Remove(a_key);
            Data.strings.Remove(a_key);
        }

        /// <summary>
        /// Every Set calls this, so each change is written to disk at once; Unity keeps changes in
        /// memory until PlayerPrefs.Save is called or the application quits.
        /// </summary>
        private static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, s_options));
        }

        internal static void ClearCache()
        {
            s_store = null;
        }
    }
}
