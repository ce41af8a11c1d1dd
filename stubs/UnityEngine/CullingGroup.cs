// Stand-in for the engine's UnityEngine.CullingGroup, CullingGroupEvent and BoundingSphere: spheres and settings kept as state; no visibility is computed, so no state change is reported.
using System;

namespace UnityEngine
{
    public struct BoundingSphere
    {
        public Vector3 position;
        public float radius;

        public BoundingSphere(Vector3 a_position, float a_radius)
        {
            position = a_position;
            radius = a_radius;
        }
    }

    public struct CullingGroupEvent
    {
        internal CullingGroupEvent(int a_index, bool a_hasBecomeVisible, bool a_hasBecomeInvisible)
        {
            index = a_index;
            hasBecomeVisible = a_hasBecomeVisible;
            hasBecomeInvisible = a_hasBecomeInvisible;
        }

        public int index { get; }
        public bool hasBecomeVisible { get; }
        public bool hasBecomeInvisible { get; }
    }

    /// <summary>
    /// Nothing here tests the spheres against targetCamera or the distance bands, so onStateChanged
    /// is never called, whereas Unity calls it when a sphere's visibility or distance band changes.
    /// </summary>
    public class CullingGroup : IDisposable
    {
        private BoundingSphere[] m_spheres;
        private int m_sphereCount;
        private float[] m_distances = new float[0];
        private Transform m_distanceReferencePoint;

        public delegate void StateChanged(CullingGroupEvent a_sphere);

        public StateChanged onStateChanged;

        public Camera targetCamera { get; set; }

        public void SetBoundingSpheres(BoundingSphere[] a_array)
        {
            m_spheres = a_array;
        }

        public void SetBoundingSphereCount(int a_count)
        {
            m_sphereCount = a_count;
        }

        public void SetBoundingDistances(float[] a_distances)
        {
            m_distances = (float[])a_distances.Clone();
        }

        public void SetDistanceReferencePoint(Transform a_point)
        {
            m_distanceReferencePoint = a_point;
        }

        public void EraseSwapBack(int a_index)
        {
            if (m_spheres != null)
            {
                EraseSwapBack(a_index, m_spheres, ref m_sphereCount);
            }
        }

        public static void EraseSwapBack<T>(int a_index, T[] a_array, ref int a_size)
        {
            a_size--;
            a_array[a_index] = a_array[a_size];
        }

        public void Dispose()
        {
            m_spheres = null;
            m_sphereCount = 0;
            onStateChanged = null;
            targetCamera = null;
        }
    }
}
