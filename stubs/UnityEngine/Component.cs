// Stand-in for UnityEngine's Component: a part of a GameObject, with the look-ups that go through it.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        [ThreadStatic]
        internal static GameObject s_pendingOwner;

        internal GameObject m_gameObject;

        public Component()
        {
            m_gameObject = s_pendingOwner;
            s_pendingOwner = null;
        }

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject == null ? null : m_gameObject.m_transform; }
        }

        public string tag
        {
            get { return m_gameObject.tag; }
            set { m_gameObject.tag = value; }
        }

        internal override string EngineGetName()
        {
            return m_gameObject == null ? base.EngineGetName() : m_gameObject.name;
        }

        internal override void EngineSetName(string value)
        {
            if (m_gameObject == null)
            {
                base.EngineSetName(value);
            }
            else
            {
                m_gameObject.name = value;
            }
        }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return m_gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return m_gameObject.GetComponentInParent<T>();
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            return m_gameObject.GetComponentsInParent<T>(includeInactive);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            m_gameObject.SendMessage(methodName, value, options);
        }

        internal override void EngineDestroy()
        {
            if (this is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + name + "'.");
                return;
            }
            DestroyComponent();
            if (m_gameObject != null)
            {
                m_gameObject.m_components.RemoveAll(c => ReferenceEquals(c, this));
            }
        }

        internal virtual void DestroyComponent()
        {
            m_destroyed = true;
        }
    }
}
