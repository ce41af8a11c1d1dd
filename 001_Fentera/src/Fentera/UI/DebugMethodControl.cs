/*
 * Draws a DebugMethod as a button with its hotkeys and description in grey; a click or the
 * Activate action calls Invoke, and other actions are ignored.
 */
using UnityEngine;

namespace Fentera.UI
{
    public class DebugMethodControl : BaseDebugControl
    {
        public DebugMethodControl(DebugMethod a_method)
        {
            m_method = a_method;

            if (a_method.HotKeys == null || a_method.HotKeys.Length == 0)
            {
                m_hotkeyString = string.Empty;
            }
            else
            {
                // Builds the hotkey label by joining key names with +, so F1 and LeftShift give
                // F1+LeftShift.
                for (int i = 0; i < a_method.HotKeys.Length; i++)
                {
                    m_hotkeyString += a_method.HotKeys[i].ToString();
                    if (i < a_method.HotKeys.Length - 1)
                    {
                        m_hotkeyString += "+";
                    }
                }
            }
        }

        protected override void DrawInternal()
        {
            GUILayout.BeginHorizontal();

            // GUILayout.Button returns true in the event where the click completes, so Invoke runs
            // once per click.
            if (GUILayout.Button(m_method.Name, GUILayout.Width(200.0f)))
            {
                Invoke();
            }

            GUILayout.Space(10.0f);

            var oldColour = GUI.color;
            GUI.color = new Color(0.75f, 0.75f, 0.75f);
            GUILayout.Label(m_hotkeyString, GUILayout.Width(150.0f));

            GUI.color = new Color(0.75f, 0.75f, 0.75f);
            GUILayout.Label(m_method.Description);
            // Put back so later GUI calls are not tinted.
            GUI.color = oldColour;

            GUILayout.EndHorizontal();
        }

        protected override void HandleInputInternal(DebugGUIInputAction a_inputAction)
        {
            if (a_inputAction == DebugGUIInputAction.Activate)
            {
                Invoke();
            }
        }

        /// <summary>
        /// Single path for both the button and Activate.
        /// </summary>
        private void Invoke()
        {
            m_method.Invoke();
        }

        private DebugMethod m_method;
        private string m_hotkeyString;
    }
}
