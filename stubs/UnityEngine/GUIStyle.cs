// Stand-in for the engine's immediate-mode GUI styling (GUIStyle, GUIStyleState, GUISkin, GUIContent and their enums), kept as plain state.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FocusType
    {
        Keyboard = 1,
        Passive = 2
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }

    public enum ScaleMode
    {
        StretchToFill = 0,
        ScaleAndCrop = 1,
        ScaleToFit = 2
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; } = Color.black;
    }

    public sealed class GUIStyle
    {
        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle a_other)
        {
            name = a_other.name;
            fontSize = a_other.fontSize;
            fontStyle = a_other.fontStyle;
            richText = a_other.richText;
            wordWrap = a_other.wordWrap;
            alignment = a_other.alignment;
            normal = new GUIStyleState { background = a_other.normal.background, textColor = a_other.normal.textColor };
        }

        public string name { get; set; } = string.Empty;
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public bool richText { get; set; }
        public bool wordWrap { get; set; }
        public TextAnchor alignment { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();

        public static implicit operator GUIStyle(string a_name)
        {
            return GUI.skin.GetStyle(a_name);
        }
    }

    public sealed class GUISkin : ScriptableObject
    {
        private readonly Dictionary<string, GUIStyle> m_styles = new Dictionary<string, GUIStyle>(System.StringComparer.OrdinalIgnoreCase);

        public GUIStyle label
        {
            get { return GetStyle("label"); }
        }

        public GUIStyle box
        {
            get { return GetStyle("box"); }
        }

        public GUIStyle GetStyle(string a_name)
        {
            GUIStyle style;
            if (!m_styles.TryGetValue(a_name, out style))
            {
                // An unknown name silently adds a new empty style under that name, where Unity
                // logs a warning and returns the skin's error style.
                style = new GUIStyle { name = a_name };
                m_styles[a_name] = style;
            }
            return style;
        }
    }

    public class GUIContent
    {
        public GUIContent(string a_text, string a_tooltip)
        {
            text = a_text;
            tooltip = a_tooltip;
        }

        public string text { get; set; }
        public string tooltip { get; set; }
    }
}
