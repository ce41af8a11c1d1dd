// Stand-in for the engine's UnityEngine.Vector4: a 4D float vector with the engine's math.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Holds four float components with component-wise arithmetic, dot product, length,
    /// epsilon-guarded normalizing, approximate equality through the == operator, exact equality
    /// through Equals, and implicit conversions to and from Vector2 and Vector3 that drop or zero
    /// the extra components.
    /// </summary>
    [Serializable]
    public struct Vector4 : IEquatable<Vector4>
    {
        public const float kEpsilon = 0.00001f;

        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float a_x, float a_y, float a_z, float a_w)
        {
            x = a_x;
            y = a_y;
            z = a_z;
            w = a_w;
        }

        public Vector4(float a_x, float a_y, float a_z)
        {
            x = a_x;
            y = a_y;
            z = a_z;
            w = 0f;
        }

        public Vector4(float a_x, float a_y)
        {
            x = a_x;
            y = a_y;
            z = 0f;
            w = 0f;
        }

        public float this[int a_index]
        {
            get
            {
                switch (a_index)
                {
                    case 0: return x;
                    case 1: return y;
                    case 2: return z;
                    case 3: return w;
                    default: throw new IndexOutOfRangeException("Invalid Vector4 index!");
                }
            }
            set
            {
                switch (a_index)
                {
                    case 0: x = value; break;
                    case 1: y = value; break;
                    case 2: z = value; break;
                    case 3: w = value; break;
                    default: throw new IndexOutOfRangeException("Invalid Vector4 index!");
                }
            }
        }

        public static Vector4 zero { get { return new Vector4(0f, 0f, 0f, 0f); } }
        public static Vector4 one { get { return new Vector4(1f, 1f, 1f, 1f); } }

        public float magnitude { get { return MathF.Sqrt(Dot(this, this)); } }
        public float sqrMagnitude { get { return Dot(this, this); } }

        public Vector4 normalized
        {
            get
            {
                float mag = magnitude;
                return mag > kEpsilon ? this / mag : zero;
            }
        }

        public void Set(float a_x, float a_y, float a_z, float a_w)
        {
            x = a_x;
            y = a_y;
            z = a_z;
            w = a_w;
        }

        public void Normalize()
        {
            this = normalized;
        }

        public static float Dot(Vector4 a_a, Vector4 a_b) { return a_a.x * a_b.x + a_a.y * a_b.y + a_a.z * a_b.z + a_a.w * a_b.w; }
        public static float Distance(Vector4 a_a, Vector4 a_b) { return (a_a - a_b).magnitude; }
        public static Vector4 Scale(Vector4 a_a, Vector4 a_b) { return new Vector4(a_a.x * a_b.x, a_a.y * a_b.y, a_a.z * a_b.z, a_a.w * a_b.w); }
        public static Vector4 Lerp(Vector4 a_a, Vector4 a_b, float a_t) { return LerpUnclamped(a_a, a_b, Mathf.Clamp01(a_t)); }
        public static Vector4 LerpUnclamped(Vector4 a_a, Vector4 a_b, float a_t) { return a_a + (a_b - a_a) * a_t; }
        public static Vector4 Min(Vector4 a_a, Vector4 a_b) { return new Vector4(Math.Min(a_a.x, a_b.x), Math.Min(a_a.y, a_b.y), Math.Min(a_a.z, a_b.z), Math.Min(a_a.w, a_b.w)); }
        public static Vector4 Max(Vector4 a_a, Vector4 a_b) { return new Vector4(Math.Max(a_a.x, a_b.x), Math.Max(a_a.y, a_b.y), Math.Max(a_a.z, a_b.z), Math.Max(a_a.w, a_b.w)); }

        public static Vector4 operator +(Vector4 a_a, Vector4 a_b) { return new Vector4(a_a.x + a_b.x, a_a.y + a_b.y, a_a.z + a_b.z, a_a.w + a_b.w); }
        public static Vector4 operator -(Vector4 a_a, Vector4 a_b) { return new Vector4(a_a.x - a_b.x, a_a.y - a_b.y, a_a.z - a_b.z, a_a.w - a_b.w); }
        public static Vector4 operator -(Vector4 a_a) { return new Vector4(-a_a.x, -a_a.y, -a_a.z, -a_a.w); }
        public static Vector4 operator *(Vector4 a_a, float a_d) { return new Vector4(a_a.x * a_d, a_a.y * a_d, a_a.z * a_d, a_a.w * a_d); }
        public static Vector4 operator *(float a_d, Vector4 a_a) { return a_a * a_d; }
        public static Vector4 operator /(Vector4 a_a, float a_d) { return new Vector4(a_a.x / a_d, a_a.y / a_d, a_a.z / a_d, a_a.w / a_d); }
        public static bool operator ==(Vector4 a_lhs, Vector4 a_rhs) { return (a_lhs - a_rhs).sqrMagnitude < kEpsilon * kEpsilon; }
        public static bool operator !=(Vector4 a_lhs, Vector4 a_rhs) { return !(a_lhs == a_rhs); }
        public static implicit operator Vector4(Vector3 a_v) { return new Vector4(a_v.x, a_v.y, a_v.z, 0f); }
        public static implicit operator Vector3(Vector4 a_v) { return new Vector3(a_v.x, a_v.y, a_v.z); }
        public static implicit operator Vector4(Vector2 a_v) { return new Vector4(a_v.x, a_v.y, 0f, 0f); }
        public static implicit operator Vector2(Vector4 a_v) { return new Vector2(a_v.x, a_v.y); }

        public bool Equals(Vector4 a_other) { return x == a_other.x && y == a_other.y && z == a_other.z && w == a_other.w; }
        public override bool Equals(object a_other) { return a_other is Vector4 && Equals((Vector4)a_other); }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }
        public override string ToString() { return ToString("F2"); }

        public string ToString(string a_format)
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            return "(" + x.ToString(a_format, c) + ", " + y.ToString(a_format, c) + ", " + z.ToString(a_format, c) + ", " + w.ToString(a_format, c) + ")";
        }
    }
}
