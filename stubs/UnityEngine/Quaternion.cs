// Stand-in for the engine's UnityEngine.Quaternion: unit quaternion rotations in the engine's conventions (left-handed, Euler order Z, X, Y).
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Quaternion : IEquatable<Quaternion>
    {
        public const float kEpsilon = 0.000001f;

        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float a_x, float a_y, float a_z, float a_w)
        {
            x = a_x;
            y = a_y;
            z = a_z;
            w = a_w;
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
                    default: throw new IndexOutOfRangeException("Invalid Quaternion index!");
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
                    default: throw new IndexOutOfRangeException("Invalid Quaternion index!");
                }
            }
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public Quaternion normalized { get { return Normalize(this); } }

        public Vector3 eulerAngles
        {
            get { return ToEuler(this); }
            set { this = Euler(value); }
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
            this = Normalize(this);
        }

        public void SetLookRotation(Vector3 a_view)
        {
            this = LookRotation(a_view);
        }

        public void SetLookRotation(Vector3 a_view, Vector3 a_up)
        {
            this = LookRotation(a_view, a_up);
        }

        public void SetFromToRotation(Vector3 a_fromDirection, Vector3 a_toDirection)
        {
            this = FromToRotation(a_fromDirection, a_toDirection);
        }

        public void ToAngleAxis(out float a_angle, out Vector3 a_axis)
        {
            Quaternion q = Normalize(this);
            if (q.w < 0f)
            {
                q = new Quaternion(-q.x, -q.y, -q.z, -q.w);
            }
            a_angle = 2f * MathF.Acos(Math.Min(q.w, 1f)) * Mathf.Rad2Deg;
            float s = MathF.Sqrt(Math.Max(0f, 1f - q.w * q.w));
            a_axis = s < 0.0001f ? new Vector3(1f, 0f, 0f) : new Vector3(q.x / s, q.y / s, q.z / s);
        }

        public static Quaternion Normalize(Quaternion a_q)
        {
            float mag = MathF.Sqrt(Dot(a_q, a_q));
            if (mag < Mathf.Epsilon)
            {
                return identity;
            }
            return new Quaternion(a_q.x / mag, a_q.y / mag, a_q.z / mag, a_q.w / mag);
        }

        public static float Dot(Quaternion a_a, Quaternion a_b)
        {
            return a_a.x * a_b.x + a_a.y * a_b.y + a_a.z * a_b.z + a_a.w * a_b.w;
        }

        public static Quaternion Inverse(Quaternion a_rotation)
        {
            float sqr = Dot(a_rotation, a_rotation);
            if (sqr < Mathf.Epsilon)
            {
                return identity;
            }
            return new Quaternion(-a_rotation.x / sqr, -a_rotation.y / sqr, -a_rotation.z / sqr, a_rotation.w / sqr);
        }

        public static float Angle(Quaternion a_a, Quaternion a_b)
        {
            float dot = Math.Min(Math.Abs(Dot(a_a, a_b)), 1f);
            return dot > 1f - kEpsilon ? 0f : MathF.Acos(dot) * 2f * Mathf.Rad2Deg;
        }

        public static Quaternion AngleAxis(float a_angle, Vector3 a_axis)
        {
            Vector3 axis = a_axis.normalized;
            if (axis.sqrMagnitude < kEpsilon)
            {
                return identity;
            }
            float half = a_angle * Mathf.Deg2Rad * 0.5f;
            float s = MathF.Sin(half);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, MathF.Cos(half));
        }

        public static Quaternion Euler(float a_x, float a_y, float a_z)
        {
            Quaternion qx = AngleAxis(a_x, Vector3.right);
            Quaternion qy = AngleAxis(a_y, Vector3.up);
            Quaternion qz = AngleAxis(a_z, Vector3.forward);
            return qy * qx * qz;
        }

        public static Quaternion Euler(Vector3 a_euler)
        {
            return Euler(a_euler.x, a_euler.y, a_euler.z);
        }

        private static Vector3 ToEuler(Quaternion a_q)
        {
            Quaternion q = Normalize(a_q);
            float r00 = 1f - 2f * (q.y * q.y + q.z * q.z);
            float r02 = 2f * (q.x * q.z + q.w * q.y);
            float r10 = 2f * (q.x * q.y + q.w * q.z);
            float r11 = 1f - 2f * (q.x * q.x + q.z * q.z);
            float r12 = 2f * (q.y * q.z - q.w * q.x);
            float r20 = 2f * (q.x * q.z - q.w * q.y);
            float r22 = 1f - 2f * (q.x * q.x + q.y * q.y);
            float sx = Mathf.Clamp(-r12, -1f, 1f);
            float ex = MathF.Asin(sx);
            float ey;
            float ez;
            if (Math.Abs(sx) < 0.99999f)
            {
                ey = MathF.Atan2(r02, r22);
                ez = MathF.Atan2(r10, r11);
            }
            else
            {
                ey = MathF.Atan2(-r20, r00);
                ez = 0f;
            }
            return new Vector3(WrapDegrees(ex * Mathf.Rad2Deg), WrapDegrees(ey * Mathf.Rad2Deg), WrapDegrees(ez * Mathf.Rad2Deg));
        }

        private static float WrapDegrees(float a_angle)
        {
            a_angle %= 360f;
            if (a_angle < 0f)
            {
                a_angle += 360f;
            }
            return a_angle >= 360f ? 0f : a_angle + 0f;
        }

        public static Quaternion LookRotation(Vector3 a_forward)
        {
            return LookRotation(a_forward, Vector3.up);
        }

        public static Quaternion LookRotation(Vector3 a_forward, Vector3 a_upwards)
        {
            Vector3 f = a_forward.normalized;
            // A zero forward vector quietly gives identity here, while Unity also logs that the
            // look rotation viewing vector is zero.
            if (f.sqrMagnitude < 0.5f)
            {
                return identity;
            }
            Vector3 r = Vector3.Cross(a_upwards, f);
            if (r.sqrMagnitude < 1e-12f)
            {
                return FromToRotation(Vector3.forward, f);
            }
            r = r.normalized;
            Vector3 u = Vector3.Cross(f, r);
            return FromBasis(r, u, f);
        }

        // Rotation whose matrix has the columns a_x, a_y, a_z (orthonormal).
        internal static Quaternion FromBasis(Vector3 a_x, Vector3 a_y, Vector3 a_z)
        {
            float m00 = a_x.x, m10 = a_x.y, m20 = a_x.z;
            float m01 = a_y.x, m11 = a_y.y, m21 = a_y.z;
            float m02 = a_z.x, m12 = a_z.y, m22 = a_z.z;
            float trace = m00 + m11 + m22;
            Quaternion q;
            if (trace > 0f)
            {
                float s = MathF.Sqrt(trace + 1f) * 2f;
                q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
            }
            else if (m00 > m11 && m00 > m22)
            {
                float s = MathF.Sqrt(1f + m00 - m11 - m22) * 2f;
                q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
            }
            else if (m11 > m22)
            {
                float s = MathF.Sqrt(1f + m11 - m00 - m22) * 2f;
                q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
            }
            else
            {
                float s = MathF.Sqrt(1f + m22 - m00 - m11) * 2f;
                q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
            }
            return Normalize(q);
        }

        public static Quaternion FromToRotation(Vector3 a_fromDirection, Vector3 a_toDirection)
        {
            Vector3 from = a_fromDirection.normalized;
            Vector3 to = a_toDirection.normalized;
            if (from.sqrMagnitude < 0.5f || to.sqrMagnitude < 0.5f)
            {
                return identity;
            }
            float dot = Vector3.Dot(from, to);
            if (dot < -0.999999f)
            {
                Vector3 axis = Vector3.Cross(Vector3.right, from);
                if (axis.sqrMagnitude < 1e-6f)
                {
                    axis = Vector3.Cross(Vector3.up, from);
                }
                return AngleAxis(180f, axis);
            }
            Vector3 c = Vector3.Cross(from, to);
            return Normalize(new Quaternion(c.x, c.y, c.z, 1f + dot));
        }

        public static Quaternion Lerp(Quaternion a_a, Quaternion a_b, float a_t)
        {
            return LerpUnclamped(a_a, a_b, Mathf.Clamp01(a_t));
        }

        public static Quaternion LerpUnclamped(Quaternion a_a, Quaternion a_b, float a_t)
        {
            float sign = Dot(a_a, a_b) < 0f ? -1f : 1f;
            Quaternion q = new Quaternion(
                a_a.x + (sign * a_b.x - a_a.x) * a_t,
                a_a.y + (sign * a_b.y - a_a.y) * a_t,
                a_a.z + (sign * a_b.z - a_a.z) * a_t,
                a_a.w + (sign * a_b.w - a_a.w) * a_t);
            return Normalize(q);
        }

        public static Quaternion Slerp(Quaternion a_a, Quaternion a_b, float a_t)
        {
            return SlerpUnclamped(a_a, a_b, Mathf.Clamp01(a_t));
        }

        public static Quaternion SlerpUnclamped(Quaternion a_a, Quaternion a_b, float a_t)
        {
            Quaternion a = Normalize(a_a);
            Quaternion b = Normalize(a_b);
            float dot = Dot(a, b);
            if (dot < 0f)
            {
                dot = -dot;
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
            }
            if (dot > 0.9995f)
            {
                return LerpUnclamped(a, b, a_t);
            }
            float theta = MathF.Acos(dot);
            float sinTheta = MathF.Sin(theta);
            float wa = MathF.Sin((1f - a_t) * theta) / sinTheta;
            float wb = MathF.Sin(a_t * theta) / sinTheta;
            return Normalize(new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb));
        }

        public static Quaternion RotateTowards(Quaternion a_from, Quaternion a_to, float a_maxDegreesDelta)
        {
            float angle = Angle(a_from, a_to);
            if (angle == 0f)
            {
                return a_to;
            }
            return SlerpUnclamped(a_from, a_to, Math.Min(1f, a_maxDegreesDelta / angle));
        }

        public static Quaternion operator *(Quaternion a_lhs, Quaternion a_rhs)
        {
            return new Quaternion(
                a_lhs.w * a_rhs.x + a_lhs.x * a_rhs.w + a_lhs.y * a_rhs.z - a_lhs.z * a_rhs.y,
                a_lhs.w * a_rhs.y + a_lhs.y * a_rhs.w + a_lhs.z * a_rhs.x - a_lhs.x * a_rhs.z,
                a_lhs.w * a_rhs.z + a_lhs.z * a_rhs.w + a_lhs.x * a_rhs.y - a_lhs.y * a_rhs.x,
                a_lhs.w * a_rhs.w - a_lhs.x * a_rhs.x - a_lhs.y * a_rhs.y - a_lhs.z * a_rhs.z);
        }

        public static Vector3 operator *(Quaternion a_rotation, Vector3 a_point)
        {
            Vector3 u = new Vector3(a_rotation.x, a_rotation.y, a_rotation.z);
            Vector3 t = 2f * Vector3.Cross(u, a_point);
            return a_point + a_rotation.w * t + Vector3.Cross(u, t);
        }

        public static bool operator ==(Quaternion a_lhs, Quaternion a_rhs) { return Dot(a_lhs, a_rhs) > 1f - kEpsilon; }
        public static bool operator !=(Quaternion a_lhs, Quaternion a_rhs) { return !(a_lhs == a_rhs); }

        /// <summary>
        /// Components are compared with ==, so a quaternion that holds NaN never equals itself;
        /// Unity compares with float.Equals, under which NaN equals NaN.
        /// </summary>
        public bool Equals(Quaternion a_other) { return x == a_other.x && y == a_other.y && z == a_other.z && w == a_other.w; }
        public override bool Equals(object a_other) { return a_other is Quaternion && Equals((Quaternion)a_other); }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }
        public override string ToString() { return ToString("F5"); }

        public string ToString(string a_format)
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            return "(" + x.ToString(a_format, c) + ", " + y.ToString(a_format, c) + ", " + z.ToString(a_format, c) + ", " + w.ToString(a_format, c) + ")";
        }
    }
}
