// Stand-in for UnityEngine's GameObject: components, activation (with Unity's messages), tags, layers, look-ups.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal int m_scene;

        public GameObject(string name) : this(null, name, typeof(Transform))
        {
        }

        // A bare object with its transform, placed under parent (or at the root of the active scene).
        internal GameObject(Transform parent, string name, Type transformType)
        {
            this.name = name;
            m_scene = SceneManager.CreationHandle;
            m_transform = (Transform)CreateComponent(transformType);
            if (parent != null)
            {
                m_transform.m_parent = parent;
                parent.m_children.Add(m_transform);
            }
            Engine.GameObjects.Add(this);
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any string is stored here; Unity's setter throws a UnityException for a tag the project
        /// does not define.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any int is stored here; Unity only accepts layers 0 to 31 and logs an error for other
        /// values.
        /// </summary>
        public int layer { get; set; }

        public bool isStatic { get; set; }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = m_transform.m_parent;
                return m_activeSelf && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public Scene scene
        {
            get { return new Scene(m_transform.root.gameObject.m_scene); }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            bool isActive = activeInHierarchy;
            if (wasActive != isActive)
            {
                if (isActive)
                {
                    ActivateTree();
                }
                else
                {
                    DeactivateTree();
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return ReplaceTransform(componentType);
            }
            // Only the first type each RequireComponent names is added here; Unity also adds the
            // second and third types it names.
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }
            Component component = CreateComponent(componentType);
            Behaviour behaviour = component as Behaviour;
            if (behaviour != null && activeInHierarchy)
            {
                behaviour.EngineActivate();
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in m_components)
            {
                if (component is T && !component.m_destroyed)
                {
                    return (T)(object)component;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in m_components)
            {
                if (type.IsInstanceOfType(component) && !component.m_destroyed)
                {
                    return component;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            Collect(result, true);
            return result.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> result = new List<T>();
            CollectInChildren(result, includeInactive);
            return result.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            T[] found = GetComponentsInParent<T>(false);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            List<T> result = new List<T>();
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                t.gameObject.Collect(result, includeInactive);
            }
            return result.ToArray();
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            // Components are messaged here whether or not the object is active; Unity sends no
            // message to an object that is inactive.
            foreach (Component component in m_components.ToArray())
            {
                if (!(component is MonoBehaviour) || component.m_destroyed)
                {
                    continue;
                }
                for (Type type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    MethodInfo method = FindMessage(type, methodName);
                    if (method != null)
                    {
                        object[] arguments = method.GetParameters().Length == 0 ? null : new object[] { value };
                        Engine.Call(component, method, arguments);
                        received = true;
                        break;
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject gameObject in Engine.GameObjects)
            {
                // The name is compared as a whole; Unity's Find also accepts a path, such as a
                // parent's name, a slash and a child's name.
                if (!gameObject.m_destroyed && gameObject.name == name && gameObject.activeInHierarchy)
                {
                    return gameObject;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject gameObject in Engine.GameObjects)
            {
                // A tag that is not defined gives null in this stub, unlike Unity, which throws a
                // UnityException.
                if (!gameObject.m_destroyed && gameObject.tag == tag && gameObject.activeInHierarchy)
                {
                    return gameObject;
                }
            }
            return null;
        }

        private static MethodInfo FindMessage(Type type, string methodName)
        {
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (method.Name == methodName && method.GetParameters().Length <= 1)
                {
                    return method;
                }
            }
            return null;
        }

        internal Component CreateComponent(Type type)
        {
            Component.s_pendingOwner = this;
            Component component;
            try
            {
                component = (Component)Activator.CreateInstance(type, true);
            }
            finally
            {
                Component.s_pendingOwner = null;
            }
            component.m_gameObject = this;
            FillSerializedFields(component);
            m_components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                Engine.Behaviours.Add(behaviour);
            }
            return component;
        }

        // A GameObject has one transform: adding a RectTransform takes the place of the plain one.
        private Transform ReplaceTransform(Type transformType)
        {
            Transform old = m_transform;
            if (old.GetType() == transformType)
            {
                return old;
            }
            Transform replacement = (Transform)CreateComponent(transformType);
            m_components.Remove(replacement);
            m_components[m_components.IndexOf(old)] = replacement;
            replacement.CopyLocalFrom(old);
            replacement.m_parent = old.m_parent;
            if (old.m_parent != null)
            {
                List<Transform> siblings = old.m_parent.m_children;
                siblings[siblings.IndexOf(old)] = replacement;
            }
            foreach (Transform child in old.m_children)
            {
                child.m_parent = replacement;
                replacement.m_children.Add(child);
            }
            m_transform = replacement;
            old.m_destroyed = true;
            return replacement;
        }

        internal void CopySettingsFrom(GameObject source)
        {
            tag = source.tag;
            layer = source.layer;
            isStatic = source.isStatic;
            hideFlags = source.hideFlags;
            m_activeSelf = source.m_activeSelf;
        }

        // Wakes and enables the behaviours of an object that has just become active in the hierarchy.
        internal void ActivateTree()
        {
            foreach (Component component in m_components.ToArray())
            {
                if (m_destroyed || !activeInHierarchy)
                {
                    return;
                }
                Behaviour behaviour = component as Behaviour;
                if (behaviour != null && !behaviour.m_destroyed)
                {
                    behaviour.EngineActivate();
                }
            }
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                if (child.gameObject.m_activeSelf && child.gameObject.activeInHierarchy)
                {
                    child.gameObject.ActivateTree();
                }
            }
        }

        internal void DeactivateTree()
        {
            foreach (Component component in m_components.ToArray())
            {
                Behaviour behaviour = component as Behaviour;
                if (behaviour != null && !behaviour.m_destroyed)
                {
                    behaviour.EngineDeactivate();
                }
            }
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                if (child.gameObject.m_activeSelf)
                {
                    child.gameObject.DeactivateTree();
                }
            }
        }

        internal override void EngineDestroy()
        {
            if (m_dying)
            {
                return;
            }
            m_dying = true;
            if (activeInHierarchy)
            {
                DeactivateTree();
            }
            DestroyTree();
            Transform parent = m_transform.m_parent;
            if (parent != null)
            {
                parent.m_children.RemoveAll(t => ReferenceEquals(t, m_transform));
                m_transform.m_parent = null;
            }
        }

        private void DestroyTree()
        {
            m_dying = true;
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                child.gameObject.DestroyTree();
            }
            foreach (Component component in m_components.ToArray())
            {
                component.DestroyComponent();
            }
            m_destroyed = true;
        }

        private void Collect<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component component in m_components)
            {
                if (component is T && !component.m_destroyed)
                {
                    result.Add((T)(object)component);
                }
            }
        }

        private void CollectInChildren<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            Collect(result, true);
            foreach (Transform child in m_transform.m_children)
            {
                child.gameObject.CollectInChildren(result, includeInactive);
            }
        }
    }
}
