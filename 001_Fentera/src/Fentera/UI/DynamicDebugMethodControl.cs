/*
 * Draws a DynamicDebugMethod as a wide button, greyed out when its Action is null, next to its
 * description; a click or Activate runs the action.
 */
using UnityEngine;

namespace Fentera.UI
{
    public class DynamicDebugMethodControl : BaseDebugControl
    {
        public DynamicDebugMethodControl(DynamicDebugMethod a_method)
        {
            m_method = a_method;
        }

        protected override void DrawInternal()
        {
            GUILayout.BeginHorizontal();

            GUI.enabled = m_method.Action != null;
            if (GUILayout.Button(m_method.Name, GUILayout.Width(350.0f)))
            {
                Invoke();
            }
            // Turns the GUI back on so the rest of the row and later controls are not disabled.
            GUI.enabled = true;

            GUILayout.Space(10.0f);

            var oldColour = GUI.color;

            GUI.color = new Color(0.75f, 0.75f, 0.75f);
            GUILayout.Label(m_method.Description);
            GUI.color = oldColour;

            GUILayout.EndHorizontal();
        }

        protected override void HandleInputInternal(DebugGUIInputAction a_inputAction)
        {
            // Activate uses the same null check as the button before it calls Action.
            if (a_inputAction == DebugGUIInputAction.Activate && m_method.Action != null)
            {
                Invoke();
            }
        }

        private void Invoke()
        {
            // Both paths guard against a null Action first: the button is disabled and Activate
            // checks it.
            m_method.Action();
        }

        private DynamicDebugMethod m_method;
    }
}
