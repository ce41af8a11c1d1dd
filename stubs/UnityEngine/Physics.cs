// Stand-in for the engine's UnityEngine.Physics: nothing is simulated; queries test rays against the shapes of the enabled colliders in the scene.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        private const int k_defaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Vector3 a_origin, Vector3 a_direction, out RaycastHit a_hitInfo, float a_maxDistance = float.PositiveInfinity, int a_layerMask = k_defaultRaycastLayers)
        {
            a_hitInfo = default(RaycastHit);
            bool l_found = false;
            foreach (RaycastHit l_hit in Cast(a_origin, a_direction, a_maxDistance, a_layerMask, Vector3.zero, 0f))
            {
                if (!l_found || l_hit.distance < a_hitInfo.distance)
                {
                    a_hitInfo = l_hit;
                    l_found = true;
                }
            }
            return l_found;
        }

        public static bool Linecast(Vector3 a_start, Vector3 a_end, out RaycastHit a_hitInfo, int a_layerMask = k_defaultRaycastLayers)
        {
            Vector3 l_line = a_end - a_start;
            return Raycast(a_start, l_line, out a_hitInfo, l_line.magnitude, a_layerMask);
        }

        public static RaycastHit[] RaycastAll(Vector3 a_origin, Vector3 a_direction, float a_maxDistance = float.PositiveInfinity, int a_layerMask = k_defaultRaycastLayers)
        {
            return Cast(a_origin, a_direction, a_maxDistance, a_layerMask, Vector3.zero, 0f).ToArray();
        }

        // The capsule is swept as a ray from point1 against each collider's bounds grown by the segment to point2 and the radius.
        public static RaycastHit[] CapsuleCastAll(Vector3 a_point1, Vector3 a_point2, float a_radius, Vector3 a_direction, float a_maxDistance = float.PositiveInfinity, int a_layerMask = k_defaultRaycastLayers)
        {
            return Cast(a_point1, a_direction, a_maxDistance, a_layerMask, a_point2 - a_point1, a_radius).ToArray();
        }

        private static List<RaycastHit> Cast(Vector3 a_origin, Vector3 a_direction, float a_maxDistance, int a_layerMask, Vector3 a_segment, float a_radius)
        {
            List<RaycastHit> l_hits = new List<RaycastHit>();
            Vector3 l_direction = a_direction.normalized;
            if (l_direction == Vector3.zero)
            {
                return l_hits;
            }
            bool l_swept = a_radius > 0f || a_segment != Vector3.zero;
            // Colliders are read from the scene on every query, so a moved transform counts at
            // once; Unity queries its physics scene, which by default sees transform changes only
            // after the next simulation step or sync.
            foreach (Collider l_collider in Object.FindObjectsOfType<Collider>())
            {
                if (!l_collider.enabled || !l_collider.gameObject.activeInHierarchy || (a_layerMask & (1 << l_collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                float l_distance;
                Vector3 l_normal;
                if (l_swept)
                {
                    Bounds l_bounds = l_collider.bounds;
                    l_bounds.Encapsulate(new Bounds(l_bounds.center - a_segment, l_bounds.size));
                    l_bounds.Expand(2f * a_radius);
                    if (l_bounds.Contains(a_origin))
                    {
                        l_hits.Add(new RaycastHit { point = Vector3.zero, normal = -l_direction, distance = 0f, collider = l_collider });
                        continue;
                    }
                    // For swept casts, the reported point and normal are where the ray enters the
                    // grown box, not the contact on the collider's surface that Unity reports.
                    if (!RayBox(a_origin, l_direction, l_bounds.min, l_bounds.max, out l_distance, out l_normal))
                    {
                        continue;
                    }
                }
                else if (!l_collider.Raycast(a_origin, l_direction, out l_distance, out l_normal))
                {
                    continue;
                }
                if (l_distance <= a_maxDistance)
                {
                    l_hits.Add(new RaycastHit { point = a_origin + l_direction * l_distance, normal = l_normal, distance = l_distance, collider = l_collider });
                }
            }
            return l_hits;
        }

        // Entry of a ray starting outside an axis-aligned box; a ray starting inside finds nothing, as in the engine.
        internal static bool RayBox(Vector3 a_origin, Vector3 a_direction, Vector3 a_min, Vector3 a_max, out float a_distance, out Vector3 a_normal)
        {
            a_distance = 0f;
            a_normal = Vector3.zero;
            float l_enter = float.NegativeInfinity;
            float l_exit = float.PositiveInfinity;
            int l_axis = -1;
            for (int i = 0; i < 3; ++i)
            {
                float l_o = a_origin[i];
                float l_d = a_direction[i];
                if (l_d == 0f)
                {
                    if (l_o < a_min[i] || l_o > a_max[i])
                    {
                        return false;
                    }
                    continue;
                }
                float l_t1 = (a_min[i] - l_o) / l_d;
                float l_t2 = (a_max[i] - l_o) / l_d;
                if (l_t1 > l_t2)
                {
                    float l_swap = l_t1;
                    l_t1 = l_t2;
                    l_t2 = l_swap;
                }
                if (l_t1 > l_enter)
                {
                    l_enter = l_t1;
                    l_axis = i;
                }
                l_exit = System.Math.Min(l_exit, l_t2);
            }
            if (l_axis < 0 || l_enter < 0f || l_enter > l_exit)
            {
                return false;
            }
            Vector3 l_normal = Vector3.zero;
            l_normal[l_axis] = a_direction[l_axis] > 0f ? -1f : 1f;
            a_distance = l_enter;
            a_normal = l_normal;
            return true;
        }
    }
}
