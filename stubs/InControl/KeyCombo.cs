// Stand-in for InControl's KeyCombo: a set of keys that must all be down.
using System;
using System.Collections.Generic;

namespace InControl
{
    public struct KeyCombo : IEquatable<KeyCombo>
    {
        /// <summary>
        /// Only keys that must be down are kept; InControl's KeyCombo also holds excluded keys that
        /// must be up, which this stub lacks.
        /// </summary>
        private Key[] m_includes;

        public KeyCombo(params Key[] a_keys)
        {
            m_includes = null;
            if (a_keys != null)
            {
                foreach (Key key in a_keys)
                {
                    Add(key);
                }
            }
        }

        public int IncludeCount
        {
            get { return m_includes == null ? 0 : m_includes.Length; }
        }

        public bool IsPressed
        {
            get
            {
                if (IncludeCount == 0)
                {
                    return false;
                }
                foreach (Key key in m_includes)
                {
                    if (!InputManager.IsKeyDown(key))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void Add(Key a_key)
        {
            if (a_key == Key.None || Array.IndexOf(m_includes ?? new Key[0], a_key) >= 0)
            {
                return;
            }
            var keys = new List<Key>(m_includes ?? new Key[0]);
            keys.Add(a_key);
            m_includes = keys.ToArray();
        }

        public Key GetInclude(int a_index)
        {
            if (a_index < 0 || a_index >= IncludeCount)
            {
                throw new IndexOutOfRangeException("Index " + a_index + " is out of the range of included keys.");
            }
            return m_includes[a_index];
        }

        public bool Equals(KeyCombo a_other)
        {
            if (IncludeCount != a_other.IncludeCount)
            {
                return false;
            }
            for (int i = 0; i < IncludeCount; ++i)
            {
                if (Array.IndexOf(a_other.m_includes, m_includes[i]) < 0)
                {
                    return false;
                }
            }
            return true;
        }

        public override bool Equals(object a_other)
        {
            return a_other is KeyCombo && Equals((KeyCombo)a_other);
        }

        public override int GetHashCode()
        {
            int hash = 0;
            for (int i = 0; i < IncludeCount; ++i)
            {
                hash ^= m_includes[i].GetHashCode();
            }
            return hash;
        }

        public override string ToString()
        {
            var names = new List<string>();
            for (int i = 0; i < IncludeCount; ++i)
            {
                names.Add(InputDevice.SplitWords(m_includes[i].ToString()));
            }
            return string.Join(" + ", names);
        }

        internal string Save()
        {
            return m_includes == null ? string.Empty : string.Join("+", m_includes);
        }

        internal static bool TryParse(string a_text, out KeyCombo a_combo)
        {
            a_combo = new KeyCombo();
            foreach (string part in a_text.Split('+'))
            {
                Key key;
                if (!Enum.TryParse(part, out key))
                {
                    return false;
                }
                a_combo.Add(key);
            }
            return a_combo.IncludeCount > 0;
        }
    }
}
