// Stand-in for UnityEngine.EventSystems' BaseEventData: an event passed to handlers; a handler may mark it used.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        private readonly EventSystem m_eventSystem;
        private bool m_used;

        public BaseEventData(EventSystem eventSystem)
        {
            m_eventSystem = eventSystem;
        }

        public bool used
        {
            get { return m_used; }
        }

        public GameObject selectedObject
        {
            get { return m_eventSystem.currentSelectedGameObject; }
            set { m_eventSystem.SetSelectedGameObject(value, this); }
        }

        public void Use()
        {
            m_used = true;
        }

        public void Reset()
        {
            m_used = false;
        }
    }
}
