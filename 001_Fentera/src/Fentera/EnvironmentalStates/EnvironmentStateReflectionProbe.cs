using UnityEngine;

namespace Fentera.EnvironmentalStates
{
    /// <summary>
    /// A reflection probe that is rendered again whenever the environment state changes, so its
    /// reflections show the new sky, sun and fog.
    /// </summary>
    [RequireComponent(typeof(ReflectionProbe))]
    public class EnvironmentStateReflectionProbe : MonoBehaviour
    {
        private ReflectionProbe m_probe;

        //PROPERTIES
        public ReflectionProbe Probe
        {
            get
            {
                if (m_probe == null)
                {
                    m_probe = GetComponent<ReflectionProbe>();
                }
                return m_probe;
            }
        }

        //METHODS

        /// <summary>
        /// A null state leaves the probe as it was.
        /// </summary>
        public void UpdateProbe(EnvironmentState a_state)
        {
            if (a_state == null || Probe == null)
            {
                return;
            }

            Probe.RenderProbe();
        }
    }
}
