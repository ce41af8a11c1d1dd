// Stand-in for the engine's UnityEngine.Input (keyboard and mouse): the host sets keys and the mouse position; Down/Up edges are taken once a frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private const float k_mouseSensitivity = 0.1f;

        private static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_lastFrame = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        private static Vector3 s_mousePosition;
        private static Vector3 s_lastMousePosition;
        private static Vector3 s_mouseDelta;
        private static string s_typed = string.Empty;
        private static string s_inputString = string.Empty;

        public static Vector3 mousePosition { get { return s_mousePosition; } }

        /// <summary>
        /// The text typed this frame.
        /// </summary>
        public static string inputString { get { return s_inputString; } }

        /// <summary>
        /// Host hook: a_text is typed on the next frame.
        /// </summary>
        public static void Type(string a_text)
        {
            s_typed += a_text;
        }

        public static void SetKey(KeyCode a_key, bool a_down)
        {
            if (a_down)
            {
                s_held.Add(a_key);
            }
            else
            {
                s_held.Remove(a_key);
            }
        }

        public static void SetMousePosition(Vector3 a_position)
        {
            s_mousePosition = a_position;
        }

        internal static void BeginFrame()
        {
            s_down.Clear();
            s_inputString = s_typed;
            s_typed = string.Empty;
            foreach (KeyCode l_key in s_held)
            {
                if (!s_lastFrame.Contains(l_key))
                {
                    s_down.Add(l_key);
                }
            }
            s_lastFrame.Clear();
            s_lastFrame.UnionWith(s_held);
            s_mouseDelta = s_mousePosition - s_lastMousePosition;
            s_lastMousePosition = s_mousePosition;
        }

        public static bool GetKey(KeyCode a_key) { return s_held.Contains(a_key); }
        public static bool GetKeyDown(KeyCode a_key) { return s_down.Contains(a_key); }
        public static bool GetMouseButton(int a_button) { return GetKey(KeyCode.Mouse0 + a_button); }

        public static float GetAxis(string a_axisName)
        {
            switch (a_axisName)
            {
                case "Horizontal":
                    // This stub jumps straight to -1, 0 or 1, whereas Unity's default Horizontal
                    // and Vertical axes ramp toward the pressed value over several frames, and
                    // only GetAxisRaw gives the unsmoothed value.
                    return Pair(KeyCode.RightArrow, KeyCode.D) - Pair(KeyCode.LeftArrow, KeyCode.A);
                case "Vertical":
                    return Pair(KeyCode.UpArrow, KeyCode.W) - Pair(KeyCode.DownArrow, KeyCode.S);
                case "Mouse X":
                    return s_mouseDelta.x * k_mouseSensitivity;
                case "Mouse Y":
                    return s_mouseDelta.y * k_mouseSensitivity;
                default:
                    throw new ArgumentException("Input Axis " + a_axisName + " is not setup.");
            }
        }

        private static float Pair(KeyCode a_key, KeyCode a_alternative)
        {
            return GetKey(a_key) || GetKey(a_alternative) ? 1f : 0f;
        }
    }
}
