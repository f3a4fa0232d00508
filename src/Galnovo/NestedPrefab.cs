/*
 * Spawns one pooled copy of a prefab under this object's transform using ResourceManager jobs.
 * Load runs from Awake in play mode, or from the first RegisterOnLoad made before an instance
 * exists. It grows the prefab's pool to one, acquires the instance and waits while
 * GameNeedsUpdate. It then disables this component and notifies the queued listeners.
 */
using System.Collections;
using UnityEngine;

namespace Galnovo
{
    [ExecuteInEditMode]
    public class NestedPrefab : MonoBehaviour
    {
        #region Fields

        [SerializeField, HideInInspector]
        private GameObject m_instance;

        /// <summary>
        /// Callbacks wait here until Load ends, then are cleared so each fires once.
        /// </summary>
        private LoadDelegate m_listener;

        private bool m_loading;

        [SerializeField]
        private GameObject m_prefab;

        #endregion Fields

        #region Properties

        public GameObject Instance
        {
            get => m_instance;
        }

        public GameObject Prefab
        {
            get => m_prefab;
        }

        #endregion Properties

        #region Methods

        public void RegisterOnLoad(LoadDelegate method)
        {
            if (m_instance != null)
            {
                // The instance is already loaded, so the callback runs now instead of waiting.
                method(this);
            }
            else
            {
                // When no instance exists yet, a Load job is started unless one is already running.
                DelegateExtensions.Register(ref m_listener, method, true, true);

                if (!m_loading)
                {
                    m_loading = true;
                    ResourceManager.Instance.StartJob(Load());
                }
            }
        }

        protected void Awake()
        {
            if (Application.isPlaying && enabled && m_instance == null && ResourceManager.IsInstanced)
            {
                m_loading = true;
                ResourceManager.Instance.StartJob(Load());
            }
        }

        protected IEnumerator Load()
        {
            // With no prefab set, Load just notifies listeners while Instance stays null.
            if (m_prefab != null)
            {
                yield return ResourceManager.Instance.StartJob(ResourceManager.Instance.Load(m_prefab, 1));

                m_instance = ResourceManager.Instance.AcquireInstance(m_prefab, transform);

                // Yields frames while this frame has overrun the resource time budget.
                while (ResourceManager.GameNeedsUpdate)
                {
                    yield return null;
                }
            }

            m_loading = false;
            enabled = false;

            m_listener?.Invoke(this);
            m_listener = null;
        }

        #endregion Methods

        #region Nested types

        public delegate void LoadDelegate(NestedPrefab target);

        #endregion Nested types
    }
}
