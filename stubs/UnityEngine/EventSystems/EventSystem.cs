// Stand-in for UnityEngine.EventSystems' EventSystem: the first enabled one is current; keeps the selected object and runs its input module each frame. No pointer exists, so none is over an object.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_eventSystems = new List<EventSystem>();

        private GameObject m_currentSelected;
        private bool m_selectionGuard;

        public static EventSystem current
        {
            get { return s_eventSystems.Count > 0 ? s_eventSystems[0] : null; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_currentSelected; }
        }

        public bool IsPointerOverGameObject()
        {
            return false;
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        // The old object gets its deselect event, then the new one its select event.
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_selectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            m_selectionGuard = true;
            if (selected != m_currentSelected)
            {
                ExecuteEvents.Execute(m_currentSelected, pointer, ExecuteEvents.deselectHandler);
                m_currentSelected = selected;
                ExecuteEvents.Execute(m_currentSelected, pointer, ExecuteEvents.selectHandler);
            }
            m_selectionGuard = false;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_eventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            s_eventSystems.Remove(this);
            base.OnDisable();
        }

        protected virtual void Update()
        {
            if (current != this)
            {
                return;
            }
            BaseInputModule module = GetComponent<BaseInputModule>();
            if (module != null && module.isActiveAndEnabled)
            {
                module.Process();
            }
        }
    }
}
