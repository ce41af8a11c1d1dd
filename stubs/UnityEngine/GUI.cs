// Stand-in for the engine's immediate-mode GUI (GUI, GUILayout, GUILayoutOption, GUILayoutUtility, GUIUtility): state kept, nothing is drawn; clicks, sliders and typing as GUIInput says; what a window lays out goes to GUIScreen.
namespace UnityEngine
{
    public static class GUI
    {
        private static GUISkin s_skin;
        private static GUISkin s_defaultSkin;
        private static Color s_backgroundColor = Color.white;

        public delegate void WindowFunction(int a_id);

        public static Color color { get; set; } = Color.white;

        /// <summary>
        /// The code highlights a row by the background colour it gives the row's styled vertical group: a colour set
        /// within the window, and opaque, marks the row; one left as it was marks none.
        /// </summary>
        public static Color backgroundColor
        {
            get { return s_backgroundColor; }
            set
            {
                s_backgroundColor = value;
                backgroundColorSet = true;
            }
        }

        internal static bool backgroundColorSet { get; set; }

        public static bool enabled { get; set; } = true;

        public static GUISkin skin
        {
            get
            {
                if (s_skin != null)
                {
                    return s_skin;
                }
                if (s_defaultSkin == null)
                {
                    s_defaultSkin = ScriptableObject.CreateInstance<GUISkin>();
                }
                return s_defaultSkin;
            }
            set { s_skin = value; }
        }

        public static bool Button(Rect a_position, string a_text)
        {
            // The rectangle is ignored and the click is matched by text alone, so two buttons with
            // the same text report the same click; Unity tests the mouse against the rectangle.
            return GUIInput.Clicked(a_text);
        }

        public static void Label(Rect a_position, string a_text)
        {
        }

        public static void Label(Rect a_position, string a_text, GUIStyle a_style)
        {
        }

        public static void DrawTexture(Rect a_position, Texture a_image, ScaleMode a_scaleMode)
        {
        }
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption(string a_kind, float a_value)
        {
            kind = a_kind;
            value = a_value;
        }

        internal string kind { get; }
        internal float value { get; }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float a_width)
        {
            return new GUILayoutOption("Width", a_width);
        }

        public static GUILayoutOption MinHeight(float a_minHeight)
        {
            return new GUILayoutOption("MinHeight", a_minHeight);
        }

        public static GUILayoutOption MaxHeight(float a_maxHeight)
        {
            return new GUILayoutOption("MaxHeight", a_maxHeight);
        }

        public static void BeginHorizontal(params GUILayoutOption[] a_options)
        {
        }

        public static void BeginHorizontal(GUIStyle a_style, params GUILayoutOption[] a_options)
        {
        }

        public static void BeginHorizontal(string a_text, GUIStyle a_style, params GUILayoutOption[] a_options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void BeginVertical(params GUILayoutOption[] a_options)
        {
        }

        public static void BeginVertical(GUIStyle a_style, params GUILayoutOption[] a_options)
        {
            GUIScreen.BeginRow(GUI.backgroundColorSet && GUI.backgroundColor.a > 0f);
        }

        public static void EndVertical()
        {
            GUIScreen.EndRow();
        }

        public static Vector2 BeginScrollView(Vector2 a_scrollPosition, params GUILayoutOption[] a_options)
        {
            // The position comes back unchanged, whereas Unity returns it moved by any scrolling
            // the user did.
            return a_scrollPosition;
        }

        public static void EndScrollView()
        {
        }

        public static void Space(float a_pixels)
        {
        }

        public static void FlexibleSpace()
        {
        }

        public static void Label(string a_text, params GUILayoutOption[] a_options)
        {
            GUIScreen.Add(a_text);
            GUIInput.Labelled(a_text);
        }

        public static void Label(string a_text, GUIStyle a_style, params GUILayoutOption[] a_options)
        {
            GUIScreen.Add(a_text);
            GUIInput.Labelled(a_text);
        }

        public static void Box(string a_text, params GUILayoutOption[] a_options)
        {
            GUIScreen.Add(a_text);
        }

        public static bool Button(string a_text, params GUILayoutOption[] a_options)
        {
            GUIScreen.Add("[" + a_text + "]");
            return GUIInput.Clicked(a_text);
        }

        public static bool Button(GUIContent a_content, params GUILayoutOption[] a_options)
        {
            GUIScreen.Add("[" + a_content.text + "]");
            return GUIInput.Clicked(a_content.text);
        }

        public static bool Toggle(bool a_value, string a_text, params GUILayoutOption[] a_options)
        {
            GUIScreen.Add((a_value ? "(x) " : "( ) ") + a_text);
            return GUIInput.Clicked(a_text) ? !a_value : a_value;
        }

        public static int Toolbar(int a_selected, string[] a_texts, params GUILayoutOption[] a_options)
        {
            int selected = a_selected;
            for (int i = 0; i < a_texts.Length; i++)
            {
                GUIScreen.Add(i == a_selected ? "*" + a_texts[i] + "*" : a_texts[i]);
                if (GUIInput.Clicked(a_texts[i]))
                {
                    selected = i;
                }
            }
            return selected;
        }

        public static string TextField(string a_text, params GUILayoutOption[] a_options)
        {
            GUIScreen.Add("|" + a_text + "|");
            return GUIInput.Edit(a_text);
        }

        public static string TextArea(string a_text, params GUILayoutOption[] a_options)
        {
            GUIScreen.Add("|" + a_text + "|");
            return GUIInput.Edit(a_text);
        }

        public static float HorizontalSlider(float a_value, float a_leftValue, float a_rightValue, params GUILayoutOption[] a_options)
        {
            return GUIInput.Slid(a_value, a_leftValue, a_rightValue);
        }

        public static Rect Window(int a_id, Rect a_screenRect, GUI.WindowFunction a_func, string a_text, params GUILayoutOption[] a_options)
        {
            GUIScreen.BeginWindow(a_id, a_text);
            GUI.backgroundColorSet = false;
            a_func(a_id);
            GUIScreen.EndWindow(a_id);
            // The rectangle is returned exactly as passed, whereas Unity returns it as laid out
            // and as dragged by the user.
            return a_screenRect;
        }
    }

    public static class GUILayoutUtility
    {
        public static Rect GetLastRect()
        {
            // Always a fixed 1×1 rectangle at the origin, whereas Unity returns the rectangle of
            // the last laid-out control.
            return new Rect(0f, 0f, 1f, 1f);
        }
    }

    public static class GUIUtility
    {
        private static int s_nextControlId;

        public static int GetControlID(int a_hint, FocusType a_focus)
        {
            // The counter never restarts and the hint and focus are ignored, so the same control
            // gets a new ID on each pass; Unity restarts numbering every GUI event, so a control
            // keeps its ID.
            return ++s_nextControlId;
        }
    }
}
