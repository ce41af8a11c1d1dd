/*
 * Int counterpart of the float row: a text field bound to an int DebugValue and applied when it
 * parses. Left and Right step the value, and hotkeys and description are shown in grey.
 */
using System.Text.RegularExpressions;
using UnityEngine;

namespace Fentera.UI
{
    public class DebugIntValueControl : BaseDebugControl
    {
        public DebugIntValueControl(DebugValue a_value)
        {
            m_value = a_value;
            // The text is held separately so partial input such as '-' is kept until it parses.
            m_valueString = ((int)m_value.Value).ToString();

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

            var oldValue = (int)m_value.Value;
            m_valueString = GUILayout.TextField(m_valueString, GUILayout.Width(45.0f));
            GUILayout.Label(m_value.Name, GUILayout.Width(150.0f));
            // Keeps only digits, spaces and '-'; the '-' is literal because it ends the class.
            m_valueString = Regex.Replace(m_valueString, @"[^\d -]", string.Empty);

            int value;
            if (int.TryParse(m_valueString, out value))
            {
                // Skipped when the text already matches the value, so GUI events do not rewrite
                // and resave it each time.
                if (oldValue != value)
                {
                    m_value.Value = value;
                    // Shows the clamped result, so typing 50 with Max 10 turns the text into 10.
                    m_valueString = ((int)m_value.Value).ToString();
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
                // The text is refreshed after stepping so the field matches the new value.
                m_valueString = ((int)m_value.Value).ToString();
            }
            if (a_inputAction == DebugGUIInputAction.Right)
            {
                m_value.StepUp();
                m_valueString = ((int)m_value.Value).ToString();
            }
        }

        private DebugValue m_value;
        private string m_hotkeyString;
        private string m_valueString = string.Empty;
    }
}
