// Stand-in for UnityEngine.SceneManagement's Scene: a handle on a scene kept by the SceneManager.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only a handle: name, load state and roots are looked up on each call, so a default Scene,
    /// whose handle 0 is never issued, is invalid.
    /// </summary>
    public struct Scene
    {
        private readonly int m_handle;

        internal Scene(int handle)
        {
            m_handle = handle;
        }

        public int handle
        {
            get { return m_handle; }
        }

        public string name
        {
            get { return SceneManager.NameOf(m_handle); }
        }

        public bool isLoaded
        {
            get { return SceneManager.IsLoaded(m_handle); }
        }

        public int rootCount
        {
            get { return GetRootGameObjects().Length; }
        }

        public bool IsValid()
        {
            return SceneManager.NameOf(m_handle) != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject gameObject in Engine.GameObjects)
            {
                if (!gameObject.m_destroyed && gameObject.transform.parent == null && gameObject.m_scene == m_handle)
                {
                    roots.Add(gameObject);
                }
            }
            return roots.ToArray();
        }

        public static bool operator ==(Scene lhs, Scene rhs)
        {
            return lhs.m_handle == rhs.m_handle;
        }

        public static bool operator !=(Scene lhs, Scene rhs)
        {
            return lhs.m_handle != rhs.m_handle;
        }

        public override bool Equals(object other)
        {
            return other is Scene && ((Scene)other).m_handle == m_handle;
        }

        public override int GetHashCode()
        {
            return m_handle;
        }
    }
}
