// Stand-in for the engine's UnityEngine.Random: a seeded xorshift128 generator behind the engine's static API.
using System;

namespace UnityEngine
{
    public static class Random
    {
        [Serializable]
        public struct State
        {
            private uint m_s0;
            private uint m_s1;
            private uint m_s2;
            private uint m_s3;

            internal State(uint a_s0, uint a_s1, uint a_s2, uint a_s3)
            {
                m_s0 = a_s0;
                m_s1 = a_s1;
                m_s2 = a_s2;
                m_s3 = a_s3;
            }

            internal uint Next()
            {
                uint t = m_s0 ^ (m_s0 << 11);
                m_s0 = m_s1;
                m_s1 = m_s2;
                m_s2 = m_s3;
                m_s3 = m_s3 ^ (m_s3 >> 19) ^ t ^ (t >> 8);
                return m_s3;
            }
        }

        private static int s_seed = Environment.TickCount ^ (int)DateTime.UtcNow.Ticks;
        private static State s_state = Seeded(s_seed);

        private static State Seeded(int a_seed)
        {
            uint s0 = (uint)a_seed;
            uint s1 = s0 * 1812433253u + 1u;
            uint s2 = s1 * 1812433253u + 1u;
            uint s3 = s2 * 1812433253u + 1u;
            return new State(s0, s1, s2, s3);
        }

        public static State state
        {
            get { return s_state; }
            set { s_state = value; }
        }

        [Obsolete("Deprecated. Use InitState() function or Random.state property instead.")]
        public static int seed
        {
            get { return s_seed; }
            set { InitState(value); }
        }

        public static void InitState(int a_seed)
        {
            s_seed = a_seed;
            s_state = Seeded(a_seed);
        }

        private static uint NextUInt()
        {
            return s_state.Next();
        }

        public static float value
        {
            get { return (NextUInt() & 0x7FFFFFu) * (1f / 8388607f); }
        }

        public static float Range(float a_minInclusive, float a_maxInclusive)
        {
            float t = value;
            return a_minInclusive * (1f - t) + a_maxInclusive * t;
        }

        public static int Range(int a_minInclusive, int a_maxExclusive)
        {
            if (a_minInclusive < a_maxExclusive)
            {
                return (int)(a_minInclusive + (long)(NextUInt() % (uint)((long)a_maxExclusive - a_minInclusive)));
            }
            if (a_minInclusive > a_maxExclusive)
            {
                return (int)(a_minInclusive - (long)(NextUInt() % (uint)((long)a_minInclusive - a_maxExclusive)));
            }
            return a_minInclusive;
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float angle = Range(0f, Mathf.PI * 2f);
                float r = MathF.Sqrt(Math.Max(0f, 1f - z * z));
                return new Vector3(r * MathF.Cos(angle), r * MathF.Sin(angle), z);
            }
        }

        public static Vector3 insideUnitSphere
        {
            get { return onUnitSphere * MathF.Pow(value, 1f / 3f); }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = Range(0f, Mathf.PI * 2f);
                float r = MathF.Sqrt(value);
                return new Vector2(r * MathF.Cos(angle), r * MathF.Sin(angle));
            }
        }

        public static Quaternion rotation
        {
            get { return rotationUniform; }
        }

        // Uniform random rotation (Shoemake's method).
        public static Quaternion rotationUniform
        {
            get
            {
                float u1 = value;
                float u2 = Range(0f, Mathf.PI * 2f);
                float u3 = Range(0f, Mathf.PI * 2f);
                float a = MathF.Sqrt(1f - u1);
                float b = MathF.Sqrt(u1);
                return Quaternion.Normalize(new Quaternion(a * MathF.Sin(u2), a * MathF.Cos(u2), b * MathF.Sin(u3), b * MathF.Cos(u3)));
            }
        }

        public static Color ColorHSV()
        {
            return ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f);
        }

        public static Color ColorHSV(float a_hueMin, float a_hueMax)
        {
            return ColorHSV(a_hueMin, a_hueMax, 0f, 1f, 0f, 1f, 1f, 1f);
        }

        public static Color ColorHSV(float a_hueMin, float a_hueMax, float a_saturationMin, float a_saturationMax)
        {
            return ColorHSV(a_hueMin, a_hueMax, a_saturationMin, a_saturationMax, 0f, 1f, 1f, 1f);
        }

        public static Color ColorHSV(float a_hueMin, float a_hueMax, float a_saturationMin, float a_saturationMax, float a_valueMin, float a_valueMax)
        {
            return ColorHSV(a_hueMin, a_hueMax, a_saturationMin, a_saturationMax, a_valueMin, a_valueMax, 1f, 1f);
        }

        public static Color ColorHSV(float a_hueMin, float a_hueMax, float a_saturationMin, float a_saturationMax, float a_valueMin, float a_valueMax, float a_alphaMin, float a_alphaMax)
        {
            float h = Mathf.Lerp(a_hueMin, a_hueMax, value);
            float s = Mathf.Lerp(a_saturationMin, a_saturationMax, value);
            float v = Mathf.Lerp(a_valueMin, a_valueMax, value);
            Color c = Color.HSVToRGB(h, s, v, true);
            c.a = Mathf.Lerp(a_alphaMin, a_alphaMax, value);
            return c;
        }
    }
}
