/*
 * Draws a float DebugValue as a text field beside its name, hotkeys and description; typed text is
 * applied once it parses, and Left and Right step the value. The text is kept in m_valueString
 * rather than rebuilt from the value each frame, so half-typed input such as a lone '-' stays
 * until it parses.
 */
using System.Text.RegularExpressions;
using UnityEngine;

namespace Fentera.UI
{
    public class DebugFloatValueControl : BaseDebugControl
    {
        public DebugFloatValueControl(DebugValue a_value)
        {
            m_value = a_value;
            m_valueString = ((float) m_value.Value).ToString();

            if (a_value.HotKeys == null || a_value.HotKeys.Length == 0)
            {
                m_hotkeyString = string.Empty;
            }
            else
            {
                for (int i = 0; i < a_value.HotKeys.Length; i++)
                {
                    m_hotkeyString += a_value.HotKeys[i].ToString();
                    if (i < a_value.HotKeys.Length - 1)
                    {
                        m_hotkeyString += "+";
                    }
                }
            }
        }


        protected override void DrawInternal()
        {
            GUILayout.BeginHorizontal();

            var oldValue = (float)m_value.Value;
            m_valueString = GUILayout.TextField(m_valueString, GUILayout.Width(45.0f));
            GUILayout.Label(m_value.Name, GUILayout.Width(150.0f));
            // Removes every character except digits and the characters from space to period, since
            // ' -.' inside the class is a range; that range includes '-', '.', ',' and '+'.
            m_valueString = Regex.Replace(m_valueString, @"[^\d -.]", string.Empty);

            float value;
            if (float.TryParse(m_valueString, out value))
            {
                // Text that parses to the value already stored is left exactly as typed.
                if (oldValue != value)
                {
                    m_value.Value = value;
                    // Rewritten from the stored value so clamping shows: typing 50 with Max 10
                    // turns into 10.
                    m_valueString = ((float)m_value.Value).ToString();
                }
            }

            GUILayout.Space(10.0f);

            var oldColour = GUI.color;
            GUI.color = new Color(0.75f, 0.75f, 0.75f);
            GUILayout.Label(m_hotkeyString, GUILayout.Width(150.0f));

            GUI.color = new Color(0.75f, 0.75f, 0.75f);
            GUILayout.Label(m_value.Description);
            GUI.color = oldColour;

            GUILayout.EndHorizontal();
        }

        protected override void HandleInputInternal(DebugGUIInputAction a_inputAction)
        {
            if (a_inputAction == DebugGUIInputAction.Left)
            {
                m_value.StepDown();
                // Refreshes the text after stepping, since the field shows only m_valueString.
                m_valueString = ((float) m_value.Value).ToString();
            }
            if (a_inputAction == DebugGUIInputAction.Right)
            {
                m_value.StepUp();
                m_valueString = ((float) m_value.Value).ToString();
            }
        }

        private DebugValue m_value;
        private string m_hotkeyString;
        private string m_valueString = string.Empty;
    }
}
