// Stand-in for InControl's OneAxisInputControl: a value with its pressed state and the edges of the last update.
using System;

namespace InControl
{
    public class OneAxisInputControl
    {
        private float m_value;
        private float m_lastValue;
        private bool m_state;
        private bool m_lastState;

        public float StateThreshold { get; set; }

        public float Value { get { return m_value; } }
        public float LastValue { get { return m_lastValue; } }
        public bool State { get { return m_state; } }
        public bool LastState { get { return m_lastState; } }
        public bool IsPressed { get { return m_state; } }
        public bool WasPressed { get { return m_state && !m_lastState; } }
        public bool WasReleased { get { return !m_state && m_lastState; } }
        public bool HasChanged { get { return m_state != m_lastState || m_value != m_lastValue; } }

        internal void CommitWithValue(float a_value)
        {
            m_lastValue = m_value;
            m_lastState = m_state;
            m_value = a_value;
            m_state = Math.Abs(a_value) > StateThreshold;
        }

        public static implicit operator bool(OneAxisInputControl a_control)
        {
            return a_control != null && a_control.IsPressed;
        }

        public static implicit operator float(OneAxisInputControl a_control)
        {
            return a_control == null ? 0.0f : a_control.Value;
        }
    }
}
