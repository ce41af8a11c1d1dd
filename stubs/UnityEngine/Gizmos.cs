// Stand-in for the engine's UnityEngine.Gizmos: colour and matrix kept as state; editor gizmos are never drawn.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void DrawLine(Vector3 a_from, Vector3 a_to)
        {
        }

        public static void DrawRay(Vector3 a_from, Vector3 a_direction)
        {
        }

        public static void DrawSphere(Vector3 a_center, float a_radius)
        {
        }

        public static void DrawWireSphere(Vector3 a_center, float a_radius)
        {
        }

        public static void DrawCube(Vector3 a_center, Vector3 a_size)
        {
        }

        public static void DrawWireCube(Vector3 a_center, Vector3 a_size)
        {
        }
    }
}
