// Stand-in for the engine's UnityEngine.Collider, BoxCollider and SphereCollider: shapes kept as state and tested by Physics queries.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        /// <summary>
        /// The enabled flag and the object's active state never change these bounds in this stub,
        /// while Unity gives an empty box for a disabled collider or an inactive object.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        internal virtual bool Raycast(Vector3 a_origin, Vector3 a_direction, out float a_distance, out Vector3 a_normal)
        {
            Bounds l_bounds = bounds;
            return Physics.RayBox(a_origin, a_direction, l_bounds.min, l_bounds.max, out a_distance, out a_normal);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 l_half = size * 0.5f;
                Bounds l_bounds = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; ++i)
                {
                    Vector3 l_corner = new Vector3((i & 1) == 0 ? -l_half.x : l_half.x, (i & 2) == 0 ? -l_half.y : l_half.y, (i & 4) == 0 ? -l_half.z : l_half.z);
                    l_bounds.Encapsulate(transform.TransformPoint(center + l_corner));
                }
                return l_bounds;
            }
        }

        internal override bool Raycast(Vector3 a_origin, Vector3 a_direction, out float a_distance, out Vector3 a_normal)
        {
            Vector3 l_origin = transform.InverseTransformPoint(a_origin);
            Vector3 l_direction = transform.InverseTransformPoint(a_origin + a_direction) - l_origin;
            Vector3 l_half = size * 0.5f;
            if (!Physics.RayBox(l_origin, l_direction, center - l_half, center + l_half, out a_distance, out a_normal))
            {
                return false;
            }
            a_normal = transform.TransformDirection(a_normal).normalized;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * WorldRadius)); } }

        private float WorldRadius
        {
            get
            {
                Vector3 l_scale = transform.lossyScale;
                return radius * Math.Max(Math.Abs(l_scale.x), Math.Max(Math.Abs(l_scale.y), Math.Abs(l_scale.z)));
            }
        }

        internal override bool Raycast(Vector3 a_origin, Vector3 a_direction, out float a_distance, out Vector3 a_normal)
        {
            Vector3 l_center = transform.TransformPoint(center);
            float l_radius = WorldRadius;
            Vector3 l_offset = a_origin - l_center;
            float l_b = Vector3.Dot(l_offset, a_direction);
            float l_c = Vector3.Dot(l_offset, l_offset) - l_radius * l_radius;
            float l_disc = l_b * l_b - l_c;
            a_distance = 0f;
            a_normal = Vector3.zero;
            if (l_c <= 0f || l_b > 0f || l_disc < 0f)
            {
                return false;
            }
            a_distance = -l_b - (float)Math.Sqrt(l_disc);
            a_normal = (a_origin + a_direction * a_distance - l_center).normalized;
            return true;
        }
    }
}
