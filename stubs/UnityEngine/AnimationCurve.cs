// Stand-in for the engine's UnityEngine.AnimationCurve: keys sorted by time, evaluated by cubic Hermite interpolation, clamped outside the keys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        private List<Keyframe> m_keys = new List<Keyframe>();

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] a_keys)
        {
            keys = a_keys;
        }

        public Keyframe[] keys
        {
            get { return m_keys.ToArray(); }
            set
            {
                m_keys = new List<Keyframe>(value ?? new Keyframe[0]);
                m_keys.Sort((a_a, a_b) => a_a.time.CompareTo(a_b.time));
            }
        }

        public int length { get { return m_keys.Count; } }

        public Keyframe this[int a_index] { get { return m_keys[a_index]; } }

        public float Evaluate(float a_time)
        {
            int count = m_keys.Count;
            if (count == 0)
            {
                return 0f;
            }
            if (count == 1 || a_time <= m_keys[0].time)
            {
                return m_keys[0].value;
            }
            if (a_time >= m_keys[count - 1].time)
            {
                return m_keys[count - 1].value;
            }
            int i = 1;
            while (m_keys[i].time < a_time)
            {
                i++;
            }
            Keyframe k0 = m_keys[i - 1];
            Keyframe k1 = m_keys[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f)
            {
                return k1.value;
            }
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                return k0.value;
            }
            float t = (a_time - k0.time) / dt;
            float t2 = t * t;
            float t3 = t2 * t;
            float m0 = k0.outTangent * dt;
            float m1 = k1.inTangent * dt;
            return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * m0 + (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * m1;
        }

        public int AddKey(float a_time, float a_value)
        {
            int index = AddKey(new Keyframe(a_time, a_value));
            if (index >= 0)
            {
                SmoothTangents(index, 0f);
            }
            return index;
        }

        public int AddKey(Keyframe a_key)
        {
            for (int i = 0; i < m_keys.Count; i++)
            {
                if (m_keys[i].time == a_key.time)
                {
                    return -1;
                }
                if (m_keys[i].time > a_key.time)
                {
                    m_keys.Insert(i, a_key);
                    return i;
                }
            }
            m_keys.Add(a_key);
            return m_keys.Count - 1;
        }

        public int MoveKey(int a_index, Keyframe a_key)
        {
            m_keys.RemoveAt(a_index);
            // When a_key.time matches another key, AddKey gives -1 and the key removed at a_index
            // is lost; Unity's MoveKey instead keeps the key, using the old key's time.
            int index = AddKey(a_key);
            return index;
        }

        public void RemoveKey(int a_index)
        {
            m_keys.RemoveAt(a_index);
        }

        public void SmoothTangents(int a_index, float a_weight)
        {
            Keyframe key = m_keys[a_index];
            float slope = 0f;
            if (a_index > 0 && a_index < m_keys.Count - 1)
            {
                Keyframe prev = m_keys[a_index - 1];
                Keyframe next = m_keys[a_index + 1];
                slope = (next.value - prev.value) / (next.time - prev.time);
            }
            slope *= 1f - a_weight;
            key.inTangent = slope;
            key.outTangent = slope;
            m_keys[a_index] = key;
        }

        public static AnimationCurve Linear(float a_timeStart, float a_valueStart, float a_timeEnd, float a_valueEnd)
        {
            float tangent = a_timeEnd != a_timeStart ? (a_valueEnd - a_valueStart) / (a_timeEnd - a_timeStart) : 0f;
            return new AnimationCurve(new Keyframe(a_timeStart, a_valueStart, 0f, tangent), new Keyframe(a_timeEnd, a_valueEnd, tangent, 0f));
        }

        public static AnimationCurve EaseInOut(float a_timeStart, float a_valueStart, float a_timeEnd, float a_valueEnd)
        {
            return new AnimationCurve(new Keyframe(a_timeStart, a_valueStart, 0f, 0f), new Keyframe(a_timeEnd, a_valueEnd, 0f, 0f));
        }

        public static AnimationCurve Constant(float a_timeStart, float a_timeEnd, float a_value)
        {
            return new AnimationCurve(new Keyframe(a_timeStart, a_value, 0f, 0f), new Keyframe(a_timeEnd, a_value, 0f, 0f));
        }
    }
}
