// Stand-in for the input side of the engine's immediate-mode GUI: nothing is drawn, so a click names the control it
// lands on by the text the control shows (host hook GUIInput.Click), and a drag names the slider by the label drawn
// before it (host hook GUIInput.Slide; the slider holds the value within its range); typed text (Input.inputString)
// goes to the text control that has the keyboard focus, and Tab moves the focus to the next text control, in the order
// they are drawn.
// The engine loop runs an input pass of OnGUI (MouseUp, then KeyDown) on a frame that has one, before Layout and Repaint.
namespace UnityEngine
{
    public static class GUIInput
    {
        private static string s_click;
        private static string s_slideLabel;
        private static float s_slideValue;
        private static string s_lastLabel;
        private static Event s_pass;
        private static int s_textControl;
        private static int s_lastTextControlCount;
        private static int s_keyboardControl = -1;

        /// <summary>
        /// Host hook: the next frame clicks the control that shows a_text.
        /// </summary>
        public static void Click(string a_text)
        {
            s_click = a_text;
        }

        /// <summary>
        /// Host hook: the next frame drags the slider drawn after the label a_label to a_value.
        /// </summary>
        public static void Slide(string a_label, float a_value)
        {
            s_slideLabel = a_label;
            s_slideValue = a_value;
        }

        internal static bool HasClick
        {
            get { return s_click != null || s_slideLabel != null; }
        }

        internal static bool HasKeys
        {
            get { return Input.inputString.Length > 0 || Input.GetKeyDown(KeyCode.Tab); }
        }

        internal static void EndClickPass()
        {
            s_click = null;
            s_slideLabel = null;
        }

        internal static void Reset()
        {
            s_click = null;
            s_slideLabel = null;
            s_lastLabel = null;
            s_pass = null;
            s_textControl = 0;
            s_lastTextControlCount = 0;
            s_keyboardControl = -1;
        }

        /// <summary>
        /// True, once, when this pass is the click on the control that shows a_text.
        /// </summary>
        internal static bool Clicked(string a_text)
        {
            if (Event.current.type != EventType.MouseUp || s_click == null || s_click != a_text || !GUI.enabled)
            {
                return false;
            }
            s_click = null;
            return true;
        }

        /// <summary>
        /// A label was drawn: a slider drawn next is known by it.
        /// </summary>
        internal static void Labelled(string a_text)
        {
            s_lastLabel = a_text;
        }

        /// <summary>
        /// The value a slider from a_left to a_right holds after this pass: when this pass drags the slider drawn after
        /// the slid label, the slid value within the range, else a_value.
        /// </summary>
        internal static float Slid(float a_value, float a_left, float a_right)
        {
            if (Event.current.type != EventType.MouseUp || s_slideLabel == null || s_slideLabel != s_lastLabel
                || !GUI.enabled)
            {
                return a_value;
            }
            s_slideLabel = null;
            return Mathf.Clamp(s_slideValue, Mathf.Min(a_left, a_right), Mathf.Max(a_left, a_right));
        }

        /// <summary>
        /// The text a text control shows after this pass: with the keyboard focus, a KeyDown pass adds what was typed
        /// ('\b' takes the last character away).
        /// </summary>
        internal static string Edit(string a_text)
        {
            if (s_pass != Event.current)
            {
                s_pass = Event.current;
                s_lastTextControlCount = s_textControl;
                s_textControl = 0;
                if (s_pass.type == EventType.KeyDown && Input.GetKeyDown(KeyCode.Tab) && s_lastTextControlCount > 0)
                {
                    s_keyboardControl = (s_keyboardControl + 1) % s_lastTextControlCount;
                }
            }
            int control = s_textControl++;
            if (Event.current.type != EventType.KeyDown || control != s_keyboardControl || !GUI.enabled)
            {
                return a_text;
            }
            string text = a_text ?? string.Empty;
            foreach (char c in Input.inputString)
            {
                if (c == '\b')
                {
                    text = text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
                }
                else if (c != '\t')
                {
                    text += c;
                }
            }
            return text;
        }
    }
}
