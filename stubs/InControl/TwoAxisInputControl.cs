// Stand-in for InControl's TwoAxisInputControl: an X/Y pair (stick, d-pad) with its pressed state and edges.
using UnityEngine;

namespace InControl
{
    public class TwoAxisInputControl
    {
        private float m_x;
        private float m_y;
        private bool m_state;
        private bool m_lastState;

        public float X { get { return m_x; } }
        public float Y { get { return m_y; } }
        public Vector2 Value { get { return new Vector2(m_x, m_y); } }
        public bool IsPressed { get { return m_state; } }
        public bool WasPressed { get { return m_state && !m_lastState; } }
        public bool WasReleased { get { return !m_state && m_lastState; } }

        internal void Commit(float a_x, float a_y)
        {
            m_lastState = m_state;
            m_x = a_x;
            m_y = a_y;
            m_state = a_x != 0.0f || a_y != 0.0f;
        }

        public static implicit operator Vector2(TwoAxisInputControl a_control)
        {
            return a_control == null ? new Vector2(0.0f, 0.0f) : a_control.Value;
        }
    }
}
