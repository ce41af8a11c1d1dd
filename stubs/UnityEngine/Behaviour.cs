// Stand-in for the engine's UnityEngine.Behaviour: a component that can be enabled; changes run OnEnable/OnDisable.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                {
                    return;
                }
                m_enabled = value;
                if (this is MonoBehaviour mb)
                {
                    EngineLoop.RefreshEnabled(mb);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_enabled && gameObject != null && gameObject.activeInHierarchy; }
        }
    }
}
