/*
 * Describes a point the camera orbits, with a distance range and horizontal and vertical angle
 * limits around the pivot's forward direction. While enabled it registers itself with
 * PlayerCamera.Instance, when that instance exists. Lerp lets one pivot hold a blend of two
 * others' limits and rotation. Position2D caches the pivot's ground-plane position for callers
 * that read it after UpdatePosition2D. The editor gizmo draws the distance range and the angle
 * limits.
 */
using System;
using UnityEngine;

namespace Fentera.Cameras
{
    public class CameraPivot : MonoBehaviour
    {
        [SerializeField, Range(2.0f, 50.0f)] private float m_minDistance = 5.0f;
        [SerializeField, Range(5.0f, 50.0f)] private float m_maxDistance = 15.0f;
        [SerializeField, Range(-90.0f, 0.0f)] private float m_minHorizontalDegrees = -20.0f;
        [SerializeField, Range(0.0f, 90.0f)] private float m_maxHorizontalDegrees = 20.0f;
        [SerializeField, Range(-45.0f, 0.0f)] private float m_minVerticalDegrees = -5.0f;
        [SerializeField, Range(0.0f, 45.0f)] private float m_maxVerticalDegrees = 5.0f;

        private Vector2 m_position2D;

        /// <summary>
        /// The getters raise the distances to floors of 2 and 5 even if the serialized values are
        /// lower, so a maximum set to 3 reads as 5.
        /// </summary>
        public float MinDistance
        {
            get { return Mathf.Max(2.0f, m_minDistance); }
        }
        public float MaxDistance
        {
            get { return Mathf.Max(5.0f, m_maxDistance); }
        }
        public float MinHorizontalDegrees
        {
            get { return m_minHorizontalDegrees;}
        }
        public float MaxHorizontalDegrees
        {
            get { return m_maxHorizontalDegrees;}
        }
        public float MinVerticalDegrees
        {
            get { return m_minVerticalDegrees;}
        }
        public float MaxVerticalDegrees
        {
            get { return m_maxVerticalDegrees;}
        }
        /// <summary>
        /// Holds the x and z of the position as of the last UpdatePosition2D call; it does not
        /// change when the transform moves.
        /// </summary>
        public Vector2 Position2D
        {
            get { return m_position2D;}
        }

        private void OnEnable()
        {
            if (PlayerCamera.Instance)
            {
                PlayerCamera.Instance.Add(this);
            }
        }

        void OnDisable()
        {
            if (PlayerCamera.Instance)
            {
                PlayerCamera.Instance.Remove(this);
            }
        }
        
        /// <summary>
        /// Overwrites this pivot's serialized limits and rotation with a blend of two other pivots.
        /// It reads their clamped getters, so the result respects the distance floors. For the
        /// fields set here, a t of 0 gives a_from's values and a t of 1 gives a_to's, and both Lerp
        /// calls clamp t to that range.
        /// </summary>
        public void Lerp(CameraPivot a_from, CameraPivot a_to, float t)
        {
            this.m_minDistance = Mathf.Lerp(a_from.MinDistance, a_to.MinDistance, t);
            this.m_maxDistance = Mathf.Lerp(a_from.MaxDistance, a_to.MaxDistance, t);
            this.m_minHorizontalDegrees = Mathf.Lerp(a_from.MinHorizontalDegrees, a_to.MinHorizontalDegrees, t);
            this.m_maxHorizontalDegrees = Mathf.Lerp(a_from.MaxHorizontalDegrees, a_to.MaxHorizontalDegrees, t);
            this.m_minVerticalDegrees = Mathf.Lerp(a_from.MinVerticalDegrees, a_to.MinVerticalDegrees, t);
            this.transform.rotation = Quaternion.Lerp(a_from.transform.rotation, a_to.transform.rotation, t);
        }

        public void UpdatePosition2D()
        {
            this.m_position2D = new Vector2(this.transform.position.x, this.transform.position.z);
        }

        void OnDrawGizmosSelected()
        {
            // The angle limits are applied as yaw and pitch in the pivot's own frame and drawn at
            // the maximum distance; with limits of -20 and 20 degrees, the two horizontal lines
            // fan 40 degrees apart.
            Quaternion q = Quaternion.LookRotation(this.transform.forward);

            Quaternion qMinH = Quaternion.Euler(new Vector3(0, this.m_minHorizontalDegrees, 0));
            Quaternion qMaxH = Quaternion.Euler(new Vector3(0, this.m_maxHorizontalDegrees, 0));
            Quaternion qMinV = Quaternion.Euler(new Vector3(this.m_minVerticalDegrees, 0, 0));
            Quaternion qMaxV = Quaternion.Euler(new Vector3(this.m_maxVerticalDegrees, 0, 0));

            var myPos = this.transform.position;
            var maxPoint = myPos + (this.transform.forward * this.m_maxDistance);
            var minPoint = myPos + (this.transform.forward * this.m_minDistance);

            var minHPoint = myPos + q * qMinH * (Vector3.forward * m_maxDistance);
            var maxHPoint = myPos + q * qMaxH * (Vector3.forward * m_maxDistance);
            var minVPoint = myPos + q * qMinV * (Vector3.forward * m_maxDistance);
            var maxVPoint = myPos + q * qMaxV * (Vector3.forward * m_maxDistance);

            Gizmos.matrix = Matrix4x4.identity;

            Gizmos.color = Color.white;
            Gizmos.DrawSphere(myPos, 1.0f);

            Gizmos.color = Color.white;
            Gizmos.DrawLine(myPos, minPoint);
            Gizmos.color = Color.red;
            Gizmos.DrawLine(minPoint, maxPoint);

            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(minPoint, 0.5f);
            Gizmos.DrawSphere(maxPoint, 0.5f);

            Gizmos.color = Color.white;
            Gizmos.DrawLine(myPos, minHPoint);
            Gizmos.DrawLine(myPos, maxHPoint);
            Gizmos.DrawLine(myPos, minVPoint);
            Gizmos.DrawLine(myPos, maxVPoint);
        }
    }
}
