using UnityEngine;

namespace Fentera.EnvironmentalStates
{
    /// <summary>
    /// Sways a prop around an axis with the wind of the current environment state. The manager
    /// moves it from its Update.
    /// </summary>
    public class EnvironmentStateWindAffectedProp : MonoBehaviour
    {
        [SerializeField]
        private Vector3 m_swayAxis = Vector3.forward;

        [SerializeField]
        private float m_maxSwayAngle = 5.0f;

        [SerializeField]
        private float m_swaysPerSecond = 0.5f;

        private Quaternion m_restRotation;

        private float m_phase;

        private EnvironmentStateManager m_manager;

        /// <summary>
        /// Registers in Start, so a disabled prop stays known to the manager and keeps its rest
        /// pose.
        /// </summary>
        private void Start()
        {
            m_restRotation = transform.localRotation;
            m_phase = Random.Range(0.0f, Mathf.PI * 2.0f);

            m_manager = EnvironmentStateManager.Instance;
            if (m_manager != null)
            {
                m_manager.AddWindAffectedProp(this);
            }
        }

        private void OnDestroy()
        {
            if (m_manager != null)
            {
                m_manager.RemoveWindAffectedProp(this);
                m_manager = null;
            }
        }

        /// <summary>
        /// The sway scales with the wind level, the same steps the grass uses: none 0, low 0.25,
        /// medium 0.5, high 0.75.
        /// </summary>
        private static float GetWindStrength(EnvironmentState a_state)
        {
            if (a_state == null)
            {
                return 0.0f;
            }

            switch (a_state.WindAmount)
            {
                case EnvironmentStateWindAmount.Low:
                    return 0.25f;
                case EnvironmentStateWindAmount.Medium:
                    return 0.5f;
                case EnvironmentStateWindAmount.High:
                    return 0.75f;
                default:
                    return 0.0f;
            }
        }

        public void UpdateMovement()
        {
            EnvironmentState state = m_manager != null ? m_manager.CurrentState : null;
            float strength = GetWindStrength(state);

            float angle = Mathf.Sin((Time.time * m_swaysPerSecond * Mathf.PI * 2.0f) + m_phase) * m_maxSwayAngle * strength;
            transform.localRotation = m_restRotation * Quaternion.AngleAxis(angle, m_swayAxis);
        }
    }
}
