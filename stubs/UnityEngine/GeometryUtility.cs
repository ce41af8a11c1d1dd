// Stand-in for the engine's UnityEngine.GeometryUtility: frustum planes from a world-to-clip matrix and plane/box tests.
namespace UnityEngine
{
    public static class GeometryUtility
    {
        public static Plane[] CalculateFrustumPlanes(Camera a_camera)
        {
            return CalculateFrustumPlanes(a_camera.projectionMatrix * a_camera.worldToCameraMatrix);
        }

        public static Plane[] CalculateFrustumPlanes(Matrix4x4 a_worldToProjectionMatrix)
        {
            Plane[] planes = new Plane[6];
            Internal_ExtractPlanes(planes, a_worldToProjectionMatrix);
            return planes;
        }

        public static void CalculateFrustumPlanes(Camera a_camera, Plane[] a_planes)
        {
            CalculateFrustumPlanes(a_camera.projectionMatrix * a_camera.worldToCameraMatrix, a_planes);
        }

        public static void CalculateFrustumPlanes(Matrix4x4 a_worldToProjectionMatrix, Plane[] a_planes)
        {
            if (a_planes == null)
            {
                throw new System.ArgumentNullException("planes");
            }
            if (a_planes.Length != 6)
            {
                throw new System.ArgumentException("Planes array must be of length 6.", "planes");
            }
            Internal_ExtractPlanes(a_planes, a_worldToProjectionMatrix);
        }

        // Order: left, right, bottom, top, near, far; normals point into the frustum. Found by reflection from the game's PlayerCamera.
        private static void Internal_ExtractPlanes(Plane[] a_planes, Matrix4x4 a_worldToProjectionMatrix)
        {
            Vector4 r0 = a_worldToProjectionMatrix.GetRow(0);
            Vector4 r1 = a_worldToProjectionMatrix.GetRow(1);
            Vector4 r2 = a_worldToProjectionMatrix.GetRow(2);
            Vector4 r3 = a_worldToProjectionMatrix.GetRow(3);
            a_planes[0] = MakePlane(r3 + r0);
            a_planes[1] = MakePlane(r3 - r0);
            a_planes[2] = MakePlane(r3 + r1);
            a_planes[3] = MakePlane(r3 - r1);
            a_planes[4] = MakePlane(r3 + r2);
            a_planes[5] = MakePlane(r3 - r2);
        }

        private static Plane MakePlane(Vector4 a_coefficients)
        {
            Vector3 normal = a_coefficients;
            float length = normal.magnitude;
            Plane plane;
            plane.normal = length > 0f ? normal / length : normal;
            plane.distance = length > 0f ? a_coefficients.w / length : a_coefficients.w;
            return plane;
        }

        public static bool TestPlanesAABB(Plane[] a_planes, Bounds a_bounds)
        {
            Vector3 center = a_bounds.center;
            Vector3 extents = a_bounds.extents;
            for (int i = 0; i < a_planes.Length; i++)
            {
                Vector3 n = a_planes[i].normal;
                float radius = extents.x * System.Math.Abs(n.x) + extents.y * System.Math.Abs(n.y) + extents.z * System.Math.Abs(n.z);
                if (a_planes[i].GetDistanceToPoint(center) + radius < 0f)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
