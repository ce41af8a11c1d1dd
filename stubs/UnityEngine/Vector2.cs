// Stand-in for the engine's UnityEngine.Vector2: a 2D float vector with the engine's math.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Vector2 : IEquatable<Vector2>
    {
        public const float kEpsilon = 0.00001f;

        public float x;
        public float y;

        public Vector2(float a_x, float a_y)
        {
            x = a_x;
            y = a_y;
        }

        public float this[int a_index]
        {
            get
            {
                switch (a_index)
                {
                    case 0: return x;
                    case 1: return y;
                    default: throw new IndexOutOfRangeException("Invalid Vector2 index!");
                }
            }
            set
            {
                switch (a_index)
                {
                    case 0: x = value; break;
                    case 1: y = value; break;
                    default: throw new IndexOutOfRangeException("Invalid Vector2 index!");
                }
            }
        }

        public static Vector2 zero { get { return new Vector2(0f, 0f); } }
        public static Vector2 one { get { return new Vector2(1f, 1f); } }
        public static Vector2 up { get { return new Vector2(0f, 1f); } }
        public static Vector2 down { get { return new Vector2(0f, -1f); } }
        public static Vector2 left { get { return new Vector2(-1f, 0f); } }
        public static Vector2 right { get { return new Vector2(1f, 0f); } }

        public float magnitude { get { return MathF.Sqrt(x * x + y * y); } }
        public float sqrMagnitude { get { return x * x + y * y; } }

        public Vector2 normalized
        {
            get
            {
                Vector2 v = this;
                v.Normalize();
                return v;
            }
        }

        public void Set(float a_x, float a_y)
        {
            x = a_x;
            y = a_y;
        }

        public void Normalize()
        {
            float mag = magnitude;
            this = mag > kEpsilon ? this / mag : zero;
        }

        public void Scale(Vector2 a_scale)
        {
            x *= a_scale.x;
            y *= a_scale.y;
        }

        public static Vector2 Scale(Vector2 a_a, Vector2 a_b) { return new Vector2(a_a.x * a_b.x, a_a.y * a_b.y); }
        public static float Dot(Vector2 a_lhs, Vector2 a_rhs) { return a_lhs.x * a_rhs.x + a_lhs.y * a_rhs.y; }
        public static float Distance(Vector2 a_a, Vector2 a_b) { return (a_a - a_b).magnitude; }
        public static float SqrMagnitude(Vector2 a_a) { return a_a.sqrMagnitude; }
        public static Vector2 Min(Vector2 a_a, Vector2 a_b) { return new Vector2(Math.Min(a_a.x, a_b.x), Math.Min(a_a.y, a_b.y)); }
        public static Vector2 Max(Vector2 a_a, Vector2 a_b) { return new Vector2(Math.Max(a_a.x, a_b.x), Math.Max(a_a.y, a_b.y)); }
        public static Vector2 Lerp(Vector2 a_a, Vector2 a_b, float a_t) { return LerpUnclamped(a_a, a_b, Mathf.Clamp01(a_t)); }
        public static Vector2 LerpUnclamped(Vector2 a_a, Vector2 a_b, float a_t) { return a_a + (a_b - a_a) * a_t; }
        public static Vector2 Perpendicular(Vector2 a_direction) { return new Vector2(-a_direction.y, a_direction.x); }

        public static Vector2 Reflect(Vector2 a_inDirection, Vector2 a_inNormal)
        {
            return a_inDirection - 2f * Dot(a_inNormal, a_inDirection) * a_inNormal;
        }

        public static Vector2 ClampMagnitude(Vector2 a_vector, float a_maxLength)
        {
            float sqr = a_vector.sqrMagnitude;
            return sqr > a_maxLength * a_maxLength ? a_vector * (a_maxLength / MathF.Sqrt(sqr)) : a_vector;
        }

        public static Vector2 MoveTowards(Vector2 a_current, Vector2 a_target, float a_maxDistanceDelta)
        {
            Vector2 delta = a_target - a_current;
            float dist = delta.magnitude;
            if (dist <= a_maxDistanceDelta || dist == 0f)
            {
                return a_target;
            }
            return a_current + delta / dist * a_maxDistanceDelta;
        }

        public static float Angle(Vector2 a_from, Vector2 a_to)
        {
            float denominator = MathF.Sqrt(a_from.sqrMagnitude * a_to.sqrMagnitude);
            if (denominator < 1e-15f)
            {
                return 0f;
            }
            return MathF.Acos(Mathf.Clamp(Dot(a_from, a_to) / denominator, -1f, 1f)) * Mathf.Rad2Deg;
        }

        public static float SignedAngle(Vector2 a_from, Vector2 a_to)
        {
            float angle = Angle(a_from, a_to);
            return a_from.x * a_to.y - a_from.y * a_to.x < 0f ? -angle : angle;
        }

        public static Vector2 operator +(Vector2 a_a, Vector2 a_b) { return new Vector2(a_a.x + a_b.x, a_a.y + a_b.y); }
        public static Vector2 operator -(Vector2 a_a, Vector2 a_b) { return new Vector2(a_a.x - a_b.x, a_a.y - a_b.y); }
        public static Vector2 operator -(Vector2 a_a) { return new Vector2(-a_a.x, -a_a.y); }
        public static Vector2 operator *(Vector2 a_a, Vector2 a_b) { return new Vector2(a_a.x * a_b.x, a_a.y * a_b.y); }
        public static Vector2 operator /(Vector2 a_a, Vector2 a_b) { return new Vector2(a_a.x / a_b.x, a_a.y / a_b.y); }
        public static Vector2 operator *(Vector2 a_a, float a_d) { return new Vector2(a_a.x * a_d, a_a.y * a_d); }
        public static Vector2 operator *(float a_d, Vector2 a_a) { return new Vector2(a_a.x * a_d, a_a.y * a_d); }
        public static Vector2 operator /(Vector2 a_a, float a_d) { return new Vector2(a_a.x / a_d, a_a.y / a_d); }
        public static bool operator ==(Vector2 a_lhs, Vector2 a_rhs) { return (a_lhs - a_rhs).sqrMagnitude < kEpsilon * kEpsilon; }
        public static bool operator !=(Vector2 a_lhs, Vector2 a_rhs) { return !(a_lhs == a_rhs); }
        public static implicit operator Vector2(Vector3 a_v) { return new Vector2(a_v.x, a_v.y); }
        public static implicit operator Vector3(Vector2 a_v) { return new Vector3(a_v.x, a_v.y, 0f); }

        public bool Equals(Vector2 a_other) { return x == a_other.x && y == a_other.y; }
        public override bool Equals(object a_other) { return a_other is Vector2 && Equals((Vector2)a_other); }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
        public override string ToString() { return ToString("F2"); }

        public string ToString(string a_format)
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            return "(" + x.ToString(a_format, c) + ", " + y.ToString(a_format, c) + ")";
        }
    }
}
