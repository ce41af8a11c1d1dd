// Stand-in for the engine's UnityEngine.Ray: an origin and a normalized direction.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Ray
    {
        private Vector3 m_origin;
        private Vector3 m_direction;

        public Ray(Vector3 a_origin, Vector3 a_direction)
        {
            m_origin = a_origin;
            m_direction = a_direction.normalized;
        }

        public Vector3 origin
        {
            get { return m_origin; }
            set { m_origin = value; }
        }

        public Vector3 direction
        {
            get { return m_direction; }
            set { m_direction = value.normalized; }
        }

        public Vector3 GetPoint(float a_distance)
        {
            return m_origin + m_direction * a_distance;
        }

        public override string ToString()
        {
            return "Origin: " + m_origin.ToString() + ", Dir: " + m_direction.ToString();
        }
    }
}
