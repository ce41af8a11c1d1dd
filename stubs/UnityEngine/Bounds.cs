// Stand-in for the engine's UnityEngine.Bounds: an axis-aligned box given by center and extents.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds : IEquatable<Bounds>
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 a_center, Vector3 a_size)
        {
            center = a_center;
            extents = a_size * 0.5f;
        }

        public Vector3 size
        {
            get { return extents * 2f; }
            set { extents = value * 0.5f; }
        }

        public Vector3 min
        {
            get { return center - extents; }
            set { SetMinMax(value, max); }
        }

        public Vector3 max
        {
            get { return center + extents; }
            set { SetMinMax(min, value); }
        }

        public void SetMinMax(Vector3 a_min, Vector3 a_max)
        {
            extents = (a_max - a_min) * 0.5f;
            center = a_min + extents;
        }

        public void Encapsulate(Vector3 a_point)
        {
            SetMinMax(Vector3.Min(min, a_point), Vector3.Max(max, a_point));
        }

        public void Encapsulate(Bounds a_bounds)
        {
            Encapsulate(a_bounds.center - a_bounds.extents);
            Encapsulate(a_bounds.center + a_bounds.extents);
        }

        public void Expand(float a_amount)
        {
            extents += new Vector3(a_amount, a_amount, a_amount) * 0.5f;
        }

        public void Expand(Vector3 a_amount)
        {
            extents += a_amount * 0.5f;
        }

        public bool Intersects(Bounds a_bounds)
        {
            Vector3 aMin = min, aMax = max, bMin = a_bounds.min, bMax = a_bounds.max;
            return aMin.x <= bMax.x && aMax.x >= bMin.x && aMin.y <= bMax.y && aMax.y >= bMin.y && aMin.z <= bMax.z && aMax.z >= bMin.z;
        }

        public bool Contains(Vector3 a_point)
        {
            Vector3 lo = min, hi = max;
            return a_point.x >= lo.x && a_point.x <= hi.x && a_point.y >= lo.y && a_point.y <= hi.y && a_point.z >= lo.z && a_point.z <= hi.z;
        }

        public Vector3 ClosestPoint(Vector3 a_point)
        {
            Vector3 lo = min, hi = max;
            return new Vector3(Mathf.Clamp(a_point.x, lo.x, hi.x), Mathf.Clamp(a_point.y, lo.y, hi.y), Mathf.Clamp(a_point.z, lo.z, hi.z));
        }

        public float SqrDistance(Vector3 a_point)
        {
            return (ClosestPoint(a_point) - a_point).sqrMagnitude;
        }

        public bool IntersectRay(Ray a_ray)
        {
            float distance;
            return IntersectRay(a_ray, out distance);
        }

        // Slab test; a ray starting inside reports a negative distance to the exit side, as the engine does.
        public bool IntersectRay(Ray a_ray, out float a_distance)
        {
            Vector3 lo = min, hi = max;
            Vector3 o = a_ray.origin, d = a_ray.direction;
            float tNear = float.NegativeInfinity;
            float tFar = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        a_distance = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i];
                float t2 = (hi[i] - o[i]) / d[i];
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                }
                tNear = Math.Max(tNear, t1);
                tFar = Math.Min(tFar, t2);
                if (tNear > tFar || tFar < 0f)
                {
                    a_distance = 0f;
                    return false;
                }
            }
            a_distance = tNear > 0f ? tNear : -tFar;
            return true;
        }

        public static bool operator ==(Bounds a_lhs, Bounds a_rhs) { return a_lhs.center == a_rhs.center && a_lhs.extents == a_rhs.extents; }
        public static bool operator !=(Bounds a_lhs, Bounds a_rhs) { return !(a_lhs == a_rhs); }

        public bool Equals(Bounds a_other) { return center.Equals(a_other.center) && extents.Equals(a_other.extents); }
        public override bool Equals(object a_other) { return a_other is Bounds && Equals((Bounds)a_other); }
        public override int GetHashCode() { return center.GetHashCode() ^ (extents.GetHashCode() << 2); }

        public override string ToString()
        {
            return "Center: " + center.ToString() + ", Extents: " + extents.ToString();
        }
    }
}
