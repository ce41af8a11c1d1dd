// Stand-in for the engine's UnityEngine.Vector3: a 3D float vector with the engine's math.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Vector3 : IEquatable<Vector3>
    {
        public const float kEpsilon = 0.00001f;
        public const float kEpsilonNormalSqrt = 1e-15f;

        public float x;
        public float y;
        public float z;

        public Vector3(float a_x, float a_y, float a_z)
        {
            x = a_x;
            y = a_y;
            z = a_z;
        }

        public Vector3(float a_x, float a_y)
        {
            x = a_x;
            y = a_y;
            z = 0f;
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
                    default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
                }
            }
            set
            {
                switch (a_index)
                {
                    case 0: x = value; break;
                    case 1: y = value; break;
                    case 2: z = value; break;
                    default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
                }
            }
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
        public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
        public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
        public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }
        public static Vector3 positiveInfinity { get { return new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity); } }
        public static Vector3 negativeInfinity { get { return new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity); } }

        public float magnitude { get { return MathF.Sqrt(x * x + y * y + z * z); } }
        public float sqrMagnitude { get { return x * x + y * y + z * z; } }
        public Vector3 normalized { get { return Normalize(this); } }

        public void Set(float a_x, float a_y, float a_z)
        {
            x = a_x;
            y = a_y;
            z = a_z;
        }

        public void Normalize()
        {
            this = Normalize(this);
        }

        public void Scale(Vector3 a_scale)
        {
            x *= a_scale.x;
            y *= a_scale.y;
            z *= a_scale.z;
        }

        public static Vector3 Normalize(Vector3 a_value)
        {
            float mag = a_value.magnitude;
            return mag > kEpsilon ? a_value / mag : zero;
        }

        public static Vector3 Scale(Vector3 a_a, Vector3 a_b) { return new Vector3(a_a.x * a_b.x, a_a.y * a_b.y, a_a.z * a_b.z); }
        public static float Dot(Vector3 a_lhs, Vector3 a_rhs) { return a_lhs.x * a_rhs.x + a_lhs.y * a_rhs.y + a_lhs.z * a_rhs.z; }

        public static Vector3 Cross(Vector3 a_lhs, Vector3 a_rhs)
        {
            return new Vector3(a_lhs.y * a_rhs.z - a_lhs.z * a_rhs.y, a_lhs.z * a_rhs.x - a_lhs.x * a_rhs.z, a_lhs.x * a_rhs.y - a_lhs.y * a_rhs.x);
        }

        public static float Magnitude(Vector3 a_vector) { return a_vector.magnitude; }
        public static float SqrMagnitude(Vector3 a_vector) { return a_vector.sqrMagnitude; }
        public static float Distance(Vector3 a_a, Vector3 a_b) { return (a_a - a_b).magnitude; }
        public static Vector3 Min(Vector3 a_a, Vector3 a_b) { return new Vector3(Math.Min(a_a.x, a_b.x), Math.Min(a_a.y, a_b.y), Math.Min(a_a.z, a_b.z)); }
        public static Vector3 Max(Vector3 a_a, Vector3 a_b) { return new Vector3(Math.Max(a_a.x, a_b.x), Math.Max(a_a.y, a_b.y), Math.Max(a_a.z, a_b.z)); }
        public static Vector3 Lerp(Vector3 a_a, Vector3 a_b, float a_t) { return LerpUnclamped(a_a, a_b, Mathf.Clamp01(a_t)); }
        public static Vector3 LerpUnclamped(Vector3 a_a, Vector3 a_b, float a_t) { return a_a + (a_b - a_a) * a_t; }

        public static Vector3 ClampMagnitude(Vector3 a_vector, float a_maxLength)
        {
            float sqr = a_vector.sqrMagnitude;
            if (sqr > a_maxLength * a_maxLength)
            {
                return a_vector * (a_maxLength / MathF.Sqrt(sqr));
            }
            return a_vector;
        }

        public static float Angle(Vector3 a_from, Vector3 a_to)
        {
            float denominator = MathF.Sqrt(a_from.sqrMagnitude * a_to.sqrMagnitude);
            if (denominator < kEpsilonNormalSqrt)
            {
                return 0f;
            }
            float dot = Mathf.Clamp(Dot(a_from, a_to) / denominator, -1f, 1f);
            return MathF.Acos(dot) * Mathf.Rad2Deg;
        }

        public static float SignedAngle(Vector3 a_from, Vector3 a_to, Vector3 a_axis)
        {
            float angle = Angle(a_from, a_to);
            return Dot(a_axis, Cross(a_from, a_to)) < 0f ? -angle : angle;
        }

        public static Vector3 Project(Vector3 a_vector, Vector3 a_onNormal)
        {
            float sqr = Dot(a_onNormal, a_onNormal);
            return sqr < Mathf.Epsilon ? zero : a_onNormal * (Dot(a_vector, a_onNormal) / sqr);
        }

        public static Vector3 ProjectOnPlane(Vector3 a_vector, Vector3 a_planeNormal)
        {
            return a_vector - Project(a_vector, a_planeNormal);
        }

        public static Vector3 Reflect(Vector3 a_inDirection, Vector3 a_inNormal)
        {
            return a_inDirection - 2f * Dot(a_inNormal, a_inDirection) * a_inNormal;
        }

        public static Vector3 MoveTowards(Vector3 a_current, Vector3 a_target, float a_maxDistanceDelta)
        {
            Vector3 delta = a_target - a_current;
            float dist = delta.magnitude;
            if (dist <= a_maxDistanceDelta || dist == 0f)
            {
                return a_target;
            }
            return a_current + delta / dist * a_maxDistanceDelta;
        }

        public static Vector3 SlerpUnclamped(Vector3 a_a, Vector3 a_b, float a_t)
        {
            float magA = a_a.magnitude;
            float magB = a_b.magnitude;
            if (magA < kEpsilon || magB < kEpsilon)
            {
                return LerpUnclamped(a_a, a_b, a_t);
            }
            Vector3 dirA = a_a / magA;
            Vector3 dirB = a_b / magB;
            float angle = MathF.Acos(Mathf.Clamp(Dot(dirA, dirB), -1f, 1f));
            float mag = Mathf.LerpUnclamped(magA, magB, a_t);
            if (angle < 1e-5f)
            {
                return LerpUnclamped(dirA, dirB, a_t).normalized * mag;
            }
            Vector3 axis = Cross(dirA, dirB);
            if (axis.sqrMagnitude < 1e-12f)
            {
                axis = Cross(dirA, Math.Abs(dirA.x) < 0.9f ? right : up);
            }
            Vector3 dir = Quaternion.AngleAxis(angle * a_t * Mathf.Rad2Deg, axis) * dirA;
            return dir * mag;
        }

        public static Vector3 Slerp(Vector3 a_a, Vector3 a_b, float a_t)
        {
            return SlerpUnclamped(a_a, a_b, Mathf.Clamp01(a_t));
        }

        public static Vector3 RotateTowards(Vector3 a_current, Vector3 a_target, float a_maxRadiansDelta, float a_maxMagnitudeDelta)
        {
            float magCurrent = a_current.magnitude;
            float magTarget = a_target.magnitude;
            if (magCurrent < kEpsilon || magTarget < kEpsilon)
            {
                return MoveTowards(a_current, a_target, a_maxMagnitudeDelta);
            }
            float angle = MathF.Acos(Mathf.Clamp(Dot(a_current / magCurrent, a_target / magTarget), -1f, 1f));
            float mag = Mathf.MoveTowards(magCurrent, magTarget, a_maxMagnitudeDelta);
            if (angle <= a_maxRadiansDelta || angle < 1e-6f)
            {
                return a_target / magTarget * mag;
            }
            Vector3 dir = SlerpUnclamped(a_current / magCurrent, a_target / magTarget, a_maxRadiansDelta / angle);
            return dir.normalized * mag;
        }

        public static Vector3 SmoothDamp(Vector3 a_current, Vector3 a_target, ref Vector3 a_currentVelocity, float a_smoothTime)
        {
            return SmoothDamp(a_current, a_target, ref a_currentVelocity, a_smoothTime, Mathf.Infinity, Time.deltaTime);
        }

        public static Vector3 SmoothDamp(Vector3 a_current, Vector3 a_target, ref Vector3 a_currentVelocity, float a_smoothTime, float a_maxSpeed)
        {
            return SmoothDamp(a_current, a_target, ref a_currentVelocity, a_smoothTime, a_maxSpeed, Time.deltaTime);
        }

        public static Vector3 SmoothDamp(Vector3 a_current, Vector3 a_target, ref Vector3 a_currentVelocity, float a_smoothTime, float a_maxSpeed, float a_deltaTime)
        {
            a_smoothTime = Math.Max(0.0001f, a_smoothTime);
            float omega = 2f / a_smoothTime;
            float x = omega * a_deltaTime;
            float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            Vector3 change = ClampMagnitude(a_current - a_target, a_maxSpeed * a_smoothTime);
            Vector3 originalTarget = a_target;
            a_target = a_current - change;
            Vector3 temp = (a_currentVelocity + omega * change) * a_deltaTime;
            a_currentVelocity = (a_currentVelocity - omega * temp) * exp;
            Vector3 output = a_target + (change + temp) * exp;
            if (Dot(originalTarget - a_current, output - originalTarget) > 0f)
            {
                output = originalTarget;
                a_currentVelocity = a_deltaTime > 0f ? (output - originalTarget) / a_deltaTime : zero;
            }
            return output;
        }

        public static void OrthoNormalize(ref Vector3 a_normal, ref Vector3 a_tangent)
        {
            a_normal = a_normal.normalized;
            a_tangent = ProjectOnPlane(a_tangent, a_normal).normalized;
        }

        public static Vector3 operator +(Vector3 a_a, Vector3 a_b) { return new Vector3(a_a.x + a_b.x, a_a.y + a_b.y, a_a.z + a_b.z); }
        public static Vector3 operator -(Vector3 a_a, Vector3 a_b) { return new Vector3(a_a.x - a_b.x, a_a.y - a_b.y, a_a.z - a_b.z); }
        public static Vector3 operator -(Vector3 a_a) { return new Vector3(-a_a.x, -a_a.y, -a_a.z); }
        public static Vector3 operator *(Vector3 a_a, float a_d) { return new Vector3(a_a.x * a_d, a_a.y * a_d, a_a.z * a_d); }
        public static Vector3 operator *(float a_d, Vector3 a_a) { return new Vector3(a_a.x * a_d, a_a.y * a_d, a_a.z * a_d); }
        public static Vector3 operator /(Vector3 a_a, float a_d) { return new Vector3(a_a.x / a_d, a_a.y / a_d, a_a.z / a_d); }
        public static bool operator ==(Vector3 a_lhs, Vector3 a_rhs) { return (a_lhs - a_rhs).sqrMagnitude < kEpsilon * kEpsilon; }
        public static bool operator !=(Vector3 a_lhs, Vector3 a_rhs) { return !(a_lhs == a_rhs); }

        public bool Equals(Vector3 a_other) { return x == a_other.x && y == a_other.y && z == a_other.z; }
        public override bool Equals(object a_other) { return a_other is Vector3 && Equals((Vector3)a_other); }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }

        public override string ToString() { return ToString("F2"); }

        public string ToString(string a_format)
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            return "(" + x.ToString(a_format, c) + ", " + y.ToString(a_format, c) + ", " + z.ToString(a_format, c) + ")";
        }
    }
}
