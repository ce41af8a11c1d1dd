// Stand-in for the screen that the engine's immediate-mode GUI windows (GUILayout.Window) are drawn on: what each
// window draws in the repaint pass is kept as rows of text (labels; buttons as [text]; toggles as (x) or ( ) text;
// text fields as |text|; toolbars with the chosen entry as *text*; a row whose control is highlighted starts with
// "> "), and printed to the log when it changes or the window is no longer drawn, so a run shows the screen that
// nothing draws.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    internal static class GUIScreen
    {
        private static readonly Dictionary<int, string> s_shown = new Dictionary<int, string>();
        private static readonly Dictionary<int, string> s_titles = new Dictionary<int, string>();
        private static readonly Dictionary<int, string> s_drawn = new Dictionary<int, string>();
        private static StringBuilder s_window;
        private static StringBuilder s_row;
        private static int s_rowDepth;

        internal static void BeginWindow(int a_id, string a_title)
        {
            if (Event.current == null || Event.current.type != EventType.Repaint)
            {
                return;
            }
            s_titles[a_id] = a_title;
            s_window = new StringBuilder();
            s_row = null;
            s_rowDepth = 0;
        }

        internal static void EndWindow(int a_id)
        {
            if (s_window == null)
            {
                return;
            }
            EndRow(true);
            s_drawn[a_id] = s_window.ToString();
            s_window = null;
        }

        /// <summary>
        /// A vertical group with a style opens a row; its background colour says whether it is highlighted.
        /// </summary>
        internal static void BeginRow(bool a_highlighted)
        {
            if (s_window == null)
            {
                return;
            }
            if (s_row == null)
            {
                s_row = new StringBuilder(a_highlighted ? "> " : "  ");
                s_rowDepth = 0;
            }
            s_rowDepth++;
        }

        internal static void EndRow(bool a_all = false)
        {
            if (s_window == null || s_row == null)
            {
                return;
            }
            s_rowDepth--;
            if (s_rowDepth > 0 && !a_all)
            {
                return;
            }
            s_window.Append('\n').Append(s_row.ToString().TrimEnd());
            s_row = null;
            s_rowDepth = 0;
        }

        internal static void Add(string a_text)
        {
            if (s_window == null || string.IsNullOrEmpty(a_text))
            {
                return;
            }
            if (s_row == null)
            {
                s_window.Append("\n  ").Append(a_text);
                return;
            }
            s_row.Append(a_text).Append("  ");
        }

        internal static void EndFrame()
        {
            foreach (KeyValuePair<int, string> drawn in s_drawn)
            {
                string shown;
                if (!s_shown.TryGetValue(drawn.Key, out shown) || shown != drawn.Value)
                {
                    Debug.Log("GUI window \"" + s_titles[drawn.Key] + "\":" + drawn.Value);
                }
            }
            foreach (int id in new List<int>(s_shown.Keys))
            {
                if (!s_drawn.ContainsKey(id))
                {
                    Debug.Log("GUI window \"" + s_titles[id] + "\" closed");
                    s_shown.Remove(id);
                }
            }
            foreach (KeyValuePair<int, string> drawn in s_drawn)
            {
                s_shown[drawn.Key] = drawn.Value;
            }
            s_drawn.Clear();
        }

        internal static void Reset()
        {
            s_shown.Clear();
            s_titles.Clear();
            s_drawn.Clear();
            s_window = null;
            s_row = null;
        }
    }
}
