// Stand-in for UnityEngine.Behaviour (engine core): a component that can be enabled and disabled.
using EngineStandIn;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (awoken && gameObject != null && gameObject.activeInHierarchy)
                {
                    Engine.EnabledChanged(this, value);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; }
        }
    }
}
