// Stand-in for the engine's UnityEngine.Plane: the points p with Dot(normal, p) + distance == 0.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Plane
    {
        public Vector3 normal;
        public float distance;

        public Plane(Vector3 a_inNormal, Vector3 a_inPoint)
        {
            normal = a_inNormal.normalized;
            distance = -Vector3.Dot(normal, a_inPoint);
        }

        public Plane(Vector3 a_inNormal, float a_d)
        {
            normal = a_inNormal.normalized;
            distance = a_d;
        }

        public Plane(Vector3 a_a, Vector3 a_b, Vector3 a_c)
        {
            normal = Vector3.Normalize(Vector3.Cross(a_b - a_a, a_c - a_a));
            distance = -Vector3.Dot(normal, a_a);
        }

        public Plane flipped { get { return new Plane(-normal, -distance); } }

        public void SetNormalAndPosition(Vector3 a_inNormal, Vector3 a_inPoint)
        {
            normal = a_inNormal.normalized;
            distance = -Vector3.Dot(normal, a_inPoint);
        }

        public void Set3Points(Vector3 a_a, Vector3 a_b, Vector3 a_c)
        {
            this = new Plane(a_a, a_b, a_c);
        }

        public void Flip()
        {
            normal = -normal;
            distance = -distance;
        }

        public float GetDistanceToPoint(Vector3 a_point)
        {
            return Vector3.Dot(normal, a_point) + distance;
        }

        public bool GetSide(Vector3 a_point)
        {
            return GetDistanceToPoint(a_point) > 0f;
        }

        public bool SameSide(Vector3 a_inPt0, Vector3 a_inPt1)
        {
            float d0 = GetDistanceToPoint(a_inPt0);
            float d1 = GetDistanceToPoint(a_inPt1);
            return (d0 > 0f && d1 > 0f) || (d0 <= 0f && d1 <= 0f);
        }

        public Vector3 ClosestPointOnPlane(Vector3 a_point)
        {
            return a_point - normal * GetDistanceToPoint(a_point);
        }

        public bool Raycast(Ray a_ray, out float a_enter)
        {
            float vdot = Vector3.Dot(a_ray.direction, normal);
            float ndot = -Vector3.Dot(a_ray.origin, normal) - distance;
            if (Mathf.Approximately(vdot, 0f))
            {
                a_enter = 0f;
                return false;
            }
            a_enter = ndot / vdot;
            return a_enter > 0f;
        }

        public override string ToString()
        {
            return "(normal:" + normal.ToString() + ", distance:" + distance.ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + ")";
        }
    }
}
