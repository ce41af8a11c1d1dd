using UnityEngine;

namespace Fentera.Cameras
{
    /// <summary>
    /// Something the player camera frames. The camera picks targets up when it starts; targets
    /// enabled later add themselves, and leave while disabled.
    /// </summary>
    public class CameraTarget : MonoBehaviour
    {
        [SerializeField] private bool m_isPlayer;
        [SerializeField] private bool m_isPrimaryTarget;
        [SerializeField, Range(0, 1)] private float m_priority = 1.0f;
        [SerializeField] private float m_radius = 1.0f;

        /// <summary>
        /// The player's own target, which the camera centres on.
        /// </summary>
        public bool IsPlayer
        {
            get { return m_isPlayer; }
        }

        public bool IsPrimaryTarget
        {
            get { return m_isPrimaryTarget; }
        }

        /// <summary>
        /// How strongly the target pulls the camera's centre of gravity, 0 to 1.
        /// </summary>
        public float Priority
        {
            get { return m_priority; }
        }

        /// <summary>
        /// The horizontal radius around the target that the camera keeps in frame.
        /// </summary>
        public float Radius
        {
            get { return m_radius; }
        }

        private void OnEnable()
        {
            if (PlayerCamera.Instance != null)
            {
                PlayerCamera.Instance.Add(this);
            }
        }

        private void OnDisable()
        {
            if (PlayerCamera.Instance != null)
            {
                PlayerCamera.Instance.Remove(this);
            }
        }
    }
}
