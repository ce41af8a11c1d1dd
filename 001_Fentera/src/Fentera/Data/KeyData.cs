using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    /// <summary>
    /// Named int and string values, for flags and counters that need no field of their own (intros
    /// played, hints seen, toggles).
    /// </summary>
    [Serializable]
    public class KeyData
    {
        public Dictionary<string, int> Ints = new Dictionary<string, int>();
        public Dictionary<string, string> Strings = new Dictionary<string, string>();

        public bool HasIntKey(string a_key)
        {
            return Ints.ContainsKey(a_key);
        }

        /// <summary>
        /// Returns defaultValue when the key has never been set.
        /// </summary>
        public int GetInt(string a_key, int defaultValue = 0)
        {
            int value;
            return Ints.TryGetValue(a_key, out value) ? value : defaultValue;
        }

        public void SetInt(string a_key, int a_value)
        {
            Ints[a_key] = a_value;
        }

        public bool HasStringKey(string a_key)
        {
            return Strings.ContainsKey(a_key);
        }

        /// <summary>
        /// Returns defaultValue when the key has never been set.
        /// </summary>
        public string GetString(string a_key, string defaultValue = null)
        {
            string value;
            return Strings.TryGetValue(a_key, out value) ? value : defaultValue;
        }

        public void SetString(string a_key, string a_value)
        {
            Strings[a_key] = a_value;
        }
    }
}
