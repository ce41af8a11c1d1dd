/*
 * Base for one debug window row: Draw wraps DrawInternal in a vertical box tinted white when
 * selected and clear otherwise, and HandleInput passes actions to HandleInputInternal.
 */
using UnityEngine;

namespace Fentera.UI
{
    public abstract class BaseDebugControl
    {
        public void Draw(bool a_isSelected)
        {
            var oldColor = GUI.backgroundColor;
            if (a_isSelected)
            {
                GUI.backgroundColor = Color.white;
            }
            else
            {
                GUI.backgroundColor = Color.clear;
            }
            
            GUILayout.BeginVertical("U2D.createRect");

            // Restored before DrawInternal so only the box, not the row's own widgets, takes the
            // selection tint.
            GUI.backgroundColor = oldColor;

            DrawInternal();

            GUILayout.EndVertical();
        }

        public void HandleInput(DebugGUIInputAction a_inputAction)
        {
            HandleInputInternal(a_inputAction);
        }

        /// <summary>
        /// BaseDebugWindow skips rows that return false here when it moves the selection.
        /// </summary>
        public virtual bool Selectable()
        {
            return true;
        }

        protected abstract void DrawInternal();
        protected abstract void HandleInputInternal(DebugGUIInputAction a_inputAction);
    }
}
