/*
 * Draws a bool DebugValue as a toggle with its hotkeys and description in grey beside it;
 * Activate, Left and Right all flip the value.
 */
using UnityEngine;

namespace Fentera.UI
{
    public class DebugBoolValueControl : BaseDebugControl
    {
        public DebugBoolValueControl(DebugValue a_value)
        {
            m_value = a_value;

            if (a_value.HotKeys == null || a_value.HotKeys.Length == 0)
            {
                m_hotkeyString = string.Empty;
            }
            else
            {
                // Joins the key names with +, so LeftControl and B give LeftControl+B. The field
                // starts null, and += on a null string treats it as empty.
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

            var oldValue = (bool)m_value.Value;
            var newValue = GUILayout.Toggle(oldValue, m_value.Name, GUILayout.Width(200.0f));
            // Writes only on a real change, because each write through Value also saves to
            // PlayerPrefs.
            if (oldValue != newValue)
            {
                m_value.Value = newValue;
            }

            GUILayout.Space(10.0f);

            var oldColour = GUI.color;
            GUI.color = new Color(0.75f, 0.75f, 0.75f);
            GUILayout.Label(m_hotkeyString, GUILayout.Width(150.0f));

            GUI.color = new Color(0.75f, 0.75f, 0.75f);
            GUILayout.Label(m_value.Description);
            // Restores the colour so later GUI calls are not drawn grey.
            GUI.color = oldColour;

            GUILayout.EndHorizontal();
        }

        protected override void HandleInputInternal(DebugGUIInputAction a_inputAction)
        {
            if (a_inputAction == DebugGUIInputAction.Activate ||
                a_inputAction == DebugGUIInputAction.Left ||
                a_inputAction == DebugGUIInputAction.Right)
            {
                m_value.Value = !(bool)m_value.Value;
            }
        }

        private DebugValue m_value;
        private string m_hotkeyString;
    }
}
