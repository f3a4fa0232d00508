// Stand-in for UnityEngine's Behaviour: a component that can be enabled; drives Awake, OnEnable, OnDisable and OnDestroy.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        internal bool m_awoken;
        internal bool m_enabledActive;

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
                if (m_destroyed || !m_awoken || m_gameObject == null || !m_gameObject.activeInHierarchy)
                {
                    return;
                }
                if (value)
                {
                    EngineActivate();
                }
                else if (m_enabledActive)
                {
                    m_enabledActive = false;
                    Engine.SendMessageTo(this, "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_enabledActive; }
        }

        internal void EngineActivate()
        {
            if (!m_awoken)
            {
                m_awoken = true;
                Engine.SendMessageTo(this, "Awake");
                if (m_destroyed || !m_gameObject.activeInHierarchy)
                {
                    return;
                }
            }
            if (m_enabled && !m_enabledActive)
            {
                m_enabledActive = true;
                Engine.SendMessageTo(this, "OnEnable");
            }
        }

        internal virtual void EngineDeactivate()
        {
            if (m_enabledActive)
            {
                m_enabledActive = false;
                Engine.SendMessageTo(this, "OnDisable");
            }
        }

        internal override void DestroyComponent()
        {
            if (m_destroyed || m_dying)
            {
                return;
            }
            m_dying = true;
            EngineDeactivate();
            if (m_awoken)
            {
                Engine.SendMessageTo(this, "OnDestroy");
            }
            m_destroyed = true;
        }
    }
}
