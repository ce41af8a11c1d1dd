// Stand-in for the engine's UnityEngine.AI.NavMesh, NavMeshHit, NavMeshPath and NavMeshPathStatus: the navigation mesh is one open plane at height 0 of area 0 (Walkable), with no edges; paths are straight lines.
using UnityEngine;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete = 0,
        PathPartial = 1,
        PathInvalid = 2
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
    }

    public sealed class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        private const int k_walkable = 1;

        public static bool SamplePosition(Vector3 a_sourcePosition, out NavMeshHit a_hit, float a_maxDistance, int a_areaMask)
        {
            Vector3 l_point = OnPlane(a_sourcePosition);
            float l_distance = System.Math.Abs(a_sourcePosition.y);
            if ((a_areaMask & k_walkable) == 0 || l_distance > a_maxDistance)
            {
                a_hit = new NavMeshHit { position = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity), distance = float.PositiveInfinity };
                return false;
            }
            a_hit = new NavMeshHit { position = l_point, normal = Vector3.up, distance = l_distance };
            return true;
        }

        public static bool Raycast(Vector3 a_sourcePosition, Vector3 a_targetPosition, out NavMeshHit a_hit, int a_areaMask)
        {
            Vector3 l_target = OnPlane(a_targetPosition);
            // a_areaMask is ignored here, so the ray never stops; Unity's NavMesh.Raycast treats
            // areas outside the mask as blocking and would then report a hit.
            a_hit = new NavMeshHit { position = l_target, distance = (l_target - OnPlane(a_sourcePosition)).magnitude };
            return false;
        }

        public static bool CalculatePath(Vector3 a_sourcePosition, Vector3 a_targetPosition, int a_areaMask, NavMeshPath a_path)
        {
            if ((a_areaMask & k_walkable) == 0)
            {
                a_path.corners = new Vector3[0];
                a_path.status = NavMeshPathStatus.PathInvalid;
                return false;
            }
            a_path.corners = new Vector3[] { OnPlane(a_sourcePosition), OnPlane(a_targetPosition) };
            a_path.status = NavMeshPathStatus.PathComplete;
            return true;
        }

        internal static Vector3 OnPlane(Vector3 a_position)
        {
            return new Vector3(a_position.x, 0f, a_position.z);
        }
    }
}
