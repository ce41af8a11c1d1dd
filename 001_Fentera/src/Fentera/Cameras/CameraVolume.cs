/*
 * While a collider belonging to a PlayerController overlaps this trigger, the volume sits in
 * PlayerCamera.Instance's CameraVolumes list, and the camera reads its settings through the
 * getters below. Entering adds the volume once, and leaving removes it. Disabling also removes it,
 * so a switched-off volume never stays listed. Nothing happens while no PlayerCamera exists.
 */
using UnityEngine;

namespace Fentera.Cameras
{
    /// <summary>
    /// A trigger volume that overrides the player camera's direction and limits while the player
    /// is inside it; the volume entered last wins.
    /// </summary>
    [RequireComponent(typeof(Collider))]
    public class CameraVolume : MonoBehaviour
    {
        /// <summary>
        /// The camera's distance limits while inside this volume, with defaults of 5 and 15.
        /// </summary>
        [SerializeField] private float m_minDistance = 5f;
        [SerializeField] private float m_maxDistance = 15f;
        /// <summary>
        /// The sliders keep horizontal limits within 0 to 180 and vertical ones within -90 to 90
        /// only in the inspector; values set from code are not clamped.
        /// </summary>
        [SerializeField, Range(0, 180)] private float m_minHorizontalDegrees;
        [SerializeField, Range(0, 180)] private float m_maxHorizontalDegrees;
        [SerializeField, Range(-90, 90)] private float m_minVerticalDegrees;
        [SerializeField, Range(-90, 90)] private float m_maxVerticalDegrees;

        /// <summary>
        /// The direction the camera looks along inside the volume: the volume's own forward.
        /// </summary>
        public Vector3 Forward
        {
            get { return transform.forward; }
        }

        public float MinDistance
        {
            get { return m_minDistance; }
        }

        public float MaxDistance
        {
            get { return m_maxDistance; }
        }

        public float MinHorizontalDegrees
        {
            get { return m_minHorizontalDegrees; }
        }

        public float MaxHorizontalDegrees
        {
            get { return m_maxHorizontalDegrees; }
        }

        public float MinVerticalDegrees
        {
            get { return m_minVerticalDegrees; }
        }

        public float MaxVerticalDegrees
        {
            get { return m_maxVerticalDegrees; }
        }

        private static bool IsPlayer(Collider a_other)
        {
            // A collider counts as the player when a PlayerController sits on its object or on any
            // parent, so the player's child colliders count too.
            return a_other != null && a_other.GetComponentInParent<PlayerController>() != null;
        }

        private void OnTriggerEnter(Collider a_other)
        {
            PlayerCamera camera = PlayerCamera.Instance;
            // The Contains check keeps the volume from being listed twice when several player
            // colliders enter it.
            if (camera != null && IsPlayer(a_other) && !camera.CameraVolumes.Contains(this))
            {
                camera.CameraVolumes.Add(this);
            }
        }

        private void OnTriggerExit(Collider a_other)
        {
            PlayerCamera camera = PlayerCamera.Instance;
            if (camera != null && IsPlayer(a_other))
            {
                // Remove does nothing if the volume is not listed.
                camera.CameraVolumes.Remove(this);
            }
        }

        private void OnDisable()
        {
            // Takes the volume off the list whenever it is disabled or destroyed, whatever the
            // trigger messages did.
            if (PlayerCamera.Instance != null)
            {
                PlayerCamera.Instance.CameraVolumes.Remove(this);
            }
        }
    }
}
