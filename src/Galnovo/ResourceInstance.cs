using System;
using UnityEngine;

namespace Galnovo
{
    public abstract class IResourceInstance
    {
    }

    [Serializable]
    public class ResourceInstance<T> : IResourceInstance
        where T : UnityEngine.Object
    {
        #region Fields

        /// <summary>
        /// Instance
        /// </summary>
        private T m_instance;

        /// <summary>
        /// Resource object
        /// </summary>
        [SerializeField]
        private T m_resource;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets the object's instance
        /// </summary>
        public T Instance => m_instance;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Instantiate a copy to be used as instance
        /// </summary>
        /// <param name="parent">The parent transform</param>
        public void Instantiate(Transform parent)
        {
            if (m_instance == null)
            {
                // Runs only once. A later call with another parent does not move the existing
                // instance.
                m_instance = UnityEngine.Object.Instantiate(m_resource, parent);
            }
        }

        #endregion Methods
    }
}
