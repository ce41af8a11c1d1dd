/*
 * Wraps one reflected field or property as a named debug value with a description and hotkeys; it
 * is read and written on m_instance, which can be null for static members. Every write through
 * Value first goes through ConstrainValue, which clamps to an optional DebugRangeAttribute, and is
 * then saved to PlayerPrefs under SaveKey. Each constructor restores a saved value straight away
 * unless DebugDontSaveOrLoadAttribute is present. StepUp, StepDown and Invert give the UI controls
 * typed int, float and bool edits that go through the same setter, so they are clamped and saved
 * too. Only bool, int and float values are stored.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace Fentera
{
    public class DebugValue
    {
        public DebugValue(string a_name, string a_description, KeyCode[] a_hotkeys, FieldInfo a_field, object a_instance = null)
        {
            Name = a_name;
            Description = a_description;
            HotKeys = a_hotkeys;

            m_field = a_field;
            m_property = null;
            m_instance = a_instance;

            // Set after the member fields because GetAttribute reads them, and before LoadValue
            // because loading and saving both check it.
            m_savesAndLoads = GetAttribute<DebugDontSaveOrLoadAttribute>() == null;

            // Loading assigns through Value, so a restored value is clamped again and written back
            // under the same key.
            LoadValue();
        }

        public DebugValue(string a_name, string a_description, KeyCode[] a_hotkeys, PropertyInfo a_property, object a_instance = null)
        {
            Name = a_name;
            Description = a_description;
            HotKeys = a_hotkeys;

            m_property = a_property;
            m_field = null;
            m_instance = a_instance;

            m_savesAndLoads = GetAttribute<DebugDontSaveOrLoadAttribute>() == null;

            LoadValue();
        }

        public string Name { get; private set; }
        public string Description { get; private set; }
        public KeyCode[] HotKeys { get; private set; }

        public Type Type
        {
            get
            {
                if (m_field != null)
                {
                    return m_field.FieldType;
                }
                if (m_property != null)
                {
                    return m_property.PropertyType;
                }

                return null;
            }
        }

        public object Value
        {
            get
            {
                if (m_field != null)
                {
                    return m_field.GetValue(m_instance);
                }
                if (m_property != null)
                {
                    // GetGetMethod with no arguments returns only a public getter.
                    return m_property.GetGetMethod().Invoke(m_instance, null);
                }

                return null;
            }
            set
            {
                // Clamping happens before the write, so with Min 0 and Max 10 an assignment of 15
                // is stored as 10.
                value = ConstrainValue(value);

                if (m_field != null)
                {
                    m_field.SetValue(m_instance, value);
                }
                if (m_property != null)
                {
                    m_property.GetSetMethod().Invoke(m_instance, new[] {value});
                }

                // Saves after every write, including the writes made by LoadValue.
                SaveValue();
            }
        }

        public string SaveKey
        {
            get
            {
                // Built once and then cached. It uses the declaring type's short name without its
                // namespace, so a field speed on a class Player gives Player.speed.
                if (m_saveKey == null)
                {
                    if (m_field != null)
                    {
                        m_saveKey = m_field.DeclaringType.Name + '.' + m_field.Name;
                    }
                    else if (m_property != null)
                    {
                        m_saveKey = m_property.DeclaringType.Name + '.' + m_property.Name;
                    }
                    else
                    {
                        m_saveKey = string.Empty;
                    }
                }

                return m_saveKey;
            }
        }

        public bool Incrementable
        {
            // Only int and float values can be stepped; StepUp and StepDown do nothing for other
            // types.
            get { return Type == typeof (int) || Type == typeof (float); }
        }

        public void StepUp()
        {
            if (Type == typeof (int))
            {
                var range = GetAttribute<DebugRangeAttribute>();
                if (range != null)
                {
                    // The range's Step is cast to int, and the sum goes through Value so it is
                    // clamped: 9 plus Step 2 with Max 10 ends at 10.
                    Value = (int)Value + (int)range.Step;
                }
                else
                {
                    Value = (int)Value + 1;
                }
            }
            if (Type == typeof (float))
            {
                var range = GetAttribute<DebugRangeAttribute>();
                if (range != null)
                {
                    Value = (float)Value + (float)range.Step;
                }
                else
                {
                    // Without a DebugRangeAttribute, floats step by 1 and are only snapped near
                    // zero, not clamped.
                    Value = (float)Value + 1.0f;
                }
            }
        }

        public void StepDown()
        {
            if (Type == typeof (int))
            {
                var range = GetAttribute<DebugRangeAttribute>();
                if (range != null)
                {
                    Value = (int)Value - (int)range.Step;
                }
                else
                {
                    Value = (int)Value - 1;
                }
            }
            if (Type == typeof (float))
            {
                var range = GetAttribute<DebugRangeAttribute>();
                if (range != null)
                {
                    Value = (float)Value - (float)range.Step;
                }
                else
                {
                    Value = (float)Value - 1.0f;
                }
            }
        }

        /// <summary>
        /// Flips a bool through Value so the change is saved; other types are left alone.
        /// </summary>
        public void Invert()
        {
            if (Type == typeof (bool))
            {
                Value = !(bool)Value;
            }
        }

        /// <summary>
        /// Returns the value unchanged for types other than int and float.
        /// </summary>
        private object ConstrainValue(object a_value)
        {
            if (Type == typeof (int))
            {
                var range = GetAttribute<DebugRangeAttribute>();
                if (range != null)
                {
                    a_value = (int)Mathf.Clamp((float)(int)a_value, range.Min, range.Max);
                }
            }
            if (Type == typeof (float))
            {
                // A float that Mathf.Approximately treats as equal to 0 is replaced by exactly
                // 0.0f before clamping.
                if (Mathf.Approximately((float)a_value, 0.0f))
                {
                    a_value = 0.0f;
                }

                var range = GetAttribute<DebugRangeAttribute>();
                if (range != null)
                {
                    a_value = Mathf.Clamp((float)a_value, (float)range.Min, (float)range.Max);
                }
            }

            return a_value;
        }

        private void LoadValue()
        {
            if (m_savesAndLoads == false)
            {
                return;
            }
            // Without a stored key, the member keeps whatever value it already had.
            if (PlayerPrefs.HasKey(SaveKey) == false)
            {
                return;
            }

            if (Type == typeof (bool))
            {
                // Bools are stored as ints: 1 reads as true and any other number as false.
                Value = PlayerPrefs.GetInt(SaveKey, 0) == 1;
            }
            else if (Type == typeof (int))
            {
                Value = ConstrainValue(PlayerPrefs.GetInt(SaveKey, 0));
            }
            else if (Type == typeof (float))
            {
                Value = ConstrainValue(PlayerPrefs.GetFloat(SaveKey, 0.0f));
            }
            else
            {
                Debug.LogError("Failed to load value. Incorrect type;");
            }
        }

        private void SaveValue()
        {
            if (m_savesAndLoads == false)
            {
                return;
            }

            if (Type == typeof (bool))
            {
                // Writes 1 for true and 0 for false, matching what LoadValue reads.
                PlayerPrefs.SetInt(SaveKey, (bool)Value ? 1 : 0);
            }
            else if (Type == typeof (int))
            {
                PlayerPrefs.SetInt(SaveKey, (int)Value);
            }
            else if (Type == typeof (float))
            {
                PlayerPrefs.SetFloat(SaveKey, (float)Value);
            }
            else
            {
                Debug.LogError("Failed to save value. Incorrect type;");
            }
        }

        /// <summary>
        /// Looks the attribute up through DebugManager on whichever member this wraps, and returns
        /// null when neither is set.
        /// </summary>
        public T GetAttribute<T>() where T : Attribute
        {
            if (m_field != null)
            {
                return DebugManager.GetAttribute<T>(m_field);
            }

            if (m_property != null)
            {
                return DebugManager.GetAttribute<T>(m_property);
            }

            return null;
        }

        private string m_saveKey;
        /// <summary>
        /// False when the member carries DebugDontSaveOrLoadAttribute; then LoadValue and SaveValue
        /// return without touching PlayerPrefs.
        /// </summary>
        private readonly bool m_savesAndLoads;

        private readonly FieldInfo m_field;
        private readonly PropertyInfo m_property;
        private readonly object m_instance;
    }
}
