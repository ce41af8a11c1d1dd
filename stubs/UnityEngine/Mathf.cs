// Stand-in for the engine's UnityEngine.Mathf: float math helpers with the engine's documented behaviour.
using System;

namespace UnityEngine
{
    public struct Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Infinity = float.PositiveInfinity;
        public const float NegativeInfinity = float.NegativeInfinity;
        public const float Deg2Rad = PI * 2f / 360f;
        public const float Rad2Deg = 1f / Deg2Rad;
        public static readonly float Epsilon = float.Epsilon;

        public static float Sin(float a_f) { return MathF.Sin(a_f); }
        public static float Cos(float a_f) { return MathF.Cos(a_f); }
        public static float Tan(float a_f) { return MathF.Tan(a_f); }
        public static float Asin(float a_f) { return MathF.Asin(a_f); }
        public static float Acos(float a_f) { return MathF.Acos(a_f); }
        public static float Atan(float a_f) { return MathF.Atan(a_f); }
        public static float Atan2(float a_y, float a_x) { return MathF.Atan2(a_y, a_x); }
        public static float Sqrt(float a_f) { return MathF.Sqrt(a_f); }
        public static float Abs(float a_f) { return Math.Abs(a_f); }
        public static int Abs(int a_value) { return Math.Abs(a_value); }
        public static float Pow(float a_f, float a_p) { return MathF.Pow(a_f, a_p); }
        public static float Exp(float a_power) { return MathF.Exp(a_power); }
        public static float Log(float a_f, float a_p) { return MathF.Log(a_f) / MathF.Log(a_p); }
        public static float Log(float a_f) { return MathF.Log(a_f); }
        public static float Log10(float a_f) { return MathF.Log10(a_f); }
        public static float Ceil(float a_f) { return MathF.Ceiling(a_f); }
        public static float Floor(float a_f) { return MathF.Floor(a_f); }
        public static float Round(float a_f) { return MathF.Round(a_f); }
        public static int CeilToInt(float a_f) { return (int)MathF.Ceiling(a_f); }
        public static int FloorToInt(float a_f) { return (int)MathF.Floor(a_f); }
        public static int RoundToInt(float a_f) { return (int)MathF.Round(a_f); }
        public static float Sign(float a_f) { return a_f >= 0f ? 1f : -1f; }

        public static float Min(float a_a, float a_b) { return a_a < a_b ? a_a : a_b; }
        public static int Min(int a_a, int a_b) { return a_a < a_b ? a_a : a_b; }
        public static float Max(float a_a, float a_b) { return a_a > a_b ? a_a : a_b; }
        public static int Max(int a_a, int a_b) { return a_a > a_b ? a_a : a_b; }

        public static float Min(params float[] a_values)
        {
            if (a_values.Length == 0)
            {
                return 0f;
            }
            float result = a_values[0];
            for (int i = 1; i < a_values.Length; i++)
            {
                if (a_values[i] < result)
                {
                    result = a_values[i];
                }
            }
            return result;
        }

        public static int Min(params int[] a_values)
        {
            if (a_values.Length == 0)
            {
                return 0;
            }
            int result = a_values[0];
            for (int i = 1; i < a_values.Length; i++)
            {
                if (a_values[i] < result)
                {
                    result = a_values[i];
                }
            }
            return result;
        }

        public static float Max(params float[] a_values)
        {
            if (a_values.Length == 0)
            {
                return 0f;
            }
            float result = a_values[0];
            for (int i = 1; i < a_values.Length; i++)
            {
                if (a_values[i] > result)
                {
                    result = a_values[i];
                }
            }
            return result;
        }

        public static int Max(params int[] a_values)
        {
            if (a_values.Length == 0)
            {
                return 0;
            }
            int result = a_values[0];
            for (int i = 1; i < a_values.Length; i++)
            {
                if (a_values[i] > result)
                {
                    result = a_values[i];
                }
            }
            return result;
        }

        public static float Clamp(float a_value, float a_min, float a_max)
        {
            return a_value < a_min ? a_min : (a_value > a_max ? a_max : a_value);
        }

        public static int Clamp(int a_value, int a_min, int a_max)
        {
            return a_value < a_min ? a_min : (a_value > a_max ? a_max : a_value);
        }

        public static float Clamp01(float a_value)
        {
            return a_value < 0f ? 0f : (a_value > 1f ? 1f : a_value);
        }

        public static float Lerp(float a_a, float a_b, float a_t) { return a_a + (a_b - a_a) * Clamp01(a_t); }
        public static float LerpUnclamped(float a_a, float a_b, float a_t) { return a_a + (a_b - a_a) * a_t; }

        public static float LerpAngle(float a_a, float a_b, float a_t)
        {
            float delta = Repeat(a_b - a_a, 360f);
            if (delta > 180f)
            {
                delta -= 360f;
            }
            return a_a + delta * Clamp01(a_t);
        }

        public static float InverseLerp(float a_a, float a_b, float a_value)
        {
            return a_a != a_b ? Clamp01((a_value - a_a) / (a_b - a_a)) : 0f;
        }

        public static float MoveTowards(float a_current, float a_target, float a_maxDelta)
        {
            if (Math.Abs(a_target - a_current) <= a_maxDelta)
            {
                return a_target;
            }
            return a_current + Sign(a_target - a_current) * a_maxDelta;
        }

        public static float MoveTowardsAngle(float a_current, float a_target, float a_maxDelta)
        {
            float delta = DeltaAngle(a_current, a_target);
            if (-a_maxDelta < delta && delta < a_maxDelta)
            {
                return a_target;
            }
            return MoveTowards(a_current, a_current + delta, a_maxDelta);
        }

        public static float SmoothStep(float a_from, float a_to, float a_t)
        {
            a_t = Clamp01(a_t);
            a_t = -2f * a_t * a_t * a_t + 3f * a_t * a_t;
            return a_to * a_t + a_from * (1f - a_t);
        }

        public static float SmoothDamp(float a_current, float a_target, ref float a_currentVelocity, float a_smoothTime)
        {
            return SmoothDamp(a_current, a_target, ref a_currentVelocity, a_smoothTime, Infinity, Time.deltaTime);
        }

        public static float SmoothDamp(float a_current, float a_target, ref float a_currentVelocity, float a_smoothTime, float a_maxSpeed)
        {
            return SmoothDamp(a_current, a_target, ref a_currentVelocity, a_smoothTime, a_maxSpeed, Time.deltaTime);
        }

        // Critically damped spring (Game Programming Gems 4, ch. 1.10).
        public static float SmoothDamp(float a_current, float a_target, ref float a_currentVelocity, float a_smoothTime, float a_maxSpeed, float a_deltaTime)
        {
            a_smoothTime = Max(0.0001f, a_smoothTime);
            float omega = 2f / a_smoothTime;
            float x = omega * a_deltaTime;
            float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float change = a_current - a_target;
            float originalTarget = a_target;
            float maxChange = a_maxSpeed * a_smoothTime;
            change = Clamp(change, -maxChange, maxChange);
            a_target = a_current - change;
            float temp = (a_currentVelocity + omega * change) * a_deltaTime;
            a_currentVelocity = (a_currentVelocity - omega * temp) * exp;
            float output = a_target + (change + temp) * exp;
            if (originalTarget - a_current > 0f == output > originalTarget)
            {
                output = originalTarget;
                a_currentVelocity = a_deltaTime > 0f ? (output - originalTarget) / a_deltaTime : 0f;
            }
            return output;
        }

        public static float SmoothDampAngle(float a_current, float a_target, ref float a_currentVelocity, float a_smoothTime, float a_maxSpeed, float a_deltaTime)
        {
            a_target = a_current + DeltaAngle(a_current, a_target);
            return SmoothDamp(a_current, a_target, ref a_currentVelocity, a_smoothTime, a_maxSpeed, a_deltaTime);
        }

        public static bool Approximately(float a_a, float a_b)
        {
            return Math.Abs(a_b - a_a) < Max(0.000001f * Max(Math.Abs(a_a), Math.Abs(a_b)), Epsilon * 8f);
        }

        public static float Repeat(float a_t, float a_length)
        {
            return Clamp(a_t - MathF.Floor(a_t / a_length) * a_length, 0f, a_length);
        }

        public static float PingPong(float a_t, float a_length)
        {
            a_t = Repeat(a_t, a_length * 2f);
            return a_length - Math.Abs(a_t - a_length);
        }

        public static float DeltaAngle(float a_current, float a_target)
        {
            float delta = Repeat(a_target - a_current, 360f);
            if (delta > 180f)
            {
                delta -= 360f;
            }
            return delta;
        }

        public static bool IsPowerOfTwo(int a_value) { return a_value > 0 && (a_value & (a_value - 1)) == 0; }

        public static int NextPowerOfTwo(int a_value)
        {
            if (a_value <= 0)
            {
                return 0;
            }
            int result = 1;
            while (result < a_value)
            {
                result <<= 1;
            }
            return result;
        }

        public static int ClosestPowerOfTwo(int a_value)
        {
            int next = NextPowerOfTwo(a_value);
            int previous = next >> 1;
            return a_value - previous < next - a_value ? previous : next;
        }

        public static float GammaToLinearSpace(float a_value)
        {
            return a_value <= 0.04045f ? a_value / 12.92f : MathF.Pow((a_value + 0.055f) / 1.055f, 2.4f);
        }

        public static float LinearToGammaSpace(float a_value)
        {
            return a_value <= 0.0031308f ? a_value * 12.92f : 1.055f * MathF.Pow(a_value, 1f / 2.4f) - 0.055f;
        }

        // Gradient noise on a lattice; the result lies roughly in [0, 1].
        public static float PerlinNoise(float a_x, float a_y)
        {
            int xi = (int)MathF.Floor(a_x);
            int yi = (int)MathF.Floor(a_y);
            float xf = a_x - xi;
            float yf = a_y - yi;
            int x0 = xi & 255;
            int y0 = yi & 255;
            float u = Fade(xf);
            float v = Fade(yf);
            // The table is shuffled once from a fixed seed, so this stub's noise repeats from run
            // to run but need not match the values Unity's PerlinNoise returns for the same
            // coordinates.
            int[] p = Permutation;
            int aa = p[p[x0] + y0];
            int ab = p[p[x0] + y0 + 1];
            int ba = p[p[x0 + 1] + y0];
            int bb = p[p[x0 + 1] + y0 + 1];
            float n0 = LerpUnclamped(Grad(aa, xf, yf), Grad(ba, xf - 1f, yf), u);
            float n1 = LerpUnclamped(Grad(ab, xf, yf - 1f), Grad(bb, xf - 1f, yf - 1f), u);
            return (LerpUnclamped(n0, n1, v) + 1f) * 0.5f;
        }

        private static float Fade(float a_t) { return a_t * a_t * a_t * (a_t * (a_t * 6f - 15f) + 10f); }

        private static float Grad(int a_hash, float a_x, float a_y)
        {
            switch (a_hash & 7)
            {
                case 0: return a_x + a_y;
                case 1: return -a_x + a_y;
                case 2: return a_x - a_y;
                case 3: return -a_x - a_y;
                case 4: return a_x;
                case 5: return -a_x;
                case 6: return a_y;
                default: return -a_y;
            }
        }

        private static int[] s_permutation;

        private static int[] Permutation
        {
            get
            {
                if (s_permutation == null)
                {
                    int[] table = new int[512];
                    for (int i = 0; i < 256; i++)
                    {
                        table[i] = i;
                    }
                    uint state = 0x9E3779B9u;
                    for (int i = 255; i > 0; i--)
                    {
                        state ^= state << 13;
                        state ^= state >> 17;
                        state ^= state << 5;
                        int j = (int)(state % (uint)(i + 1));
                        int tmp = table[i];
                        table[i] = table[j];
                        table[j] = tmp;
                    }
                    for (int i = 0; i < 256; i++)
                    {
                        table[256 + i] = table[i];
                    }
                    s_permutation = table;
                }
                return s_permutation;
            }
        }
    }
}
