using System;
using UnityEngine;
using Galnovo;

namespace Galnovo
{
    /// <summary>
    /// Generic interface to a named resource object
    /// </summary>
    /// <remarks>
    /// The object pointed to is loaded using the <see cref="ResourceManager"/>.
    /// </remarks>
    [Serializable]
    public class ResourcePointerGeneric<T> : ResourcePointer
        where T : UnityEngine.Object
    {
        #region Properties
        /// <summary>
        /// This hides the base property rather than overriding it, so access through a
        /// ResourcePointer reference gives an untyped Object.
        /// </summary>
        public new T Resource => base.Resource as T;

        public override Type ResourceType
        {
            // LoadAsyncCoroutine uses this to pick the load type and to decide when to get a
            // component.
            get => typeof(T);
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Initializes a new instance of <see cref="ResourcePointerGeneric{T}"/> class from another instance
        /// </summary>
        /// <param name="other">The other resource pointer</param>
        public ResourcePointerGeneric(ResourcePointer other) : base(other)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ResourcePointerGeneric{T}"/> class
        /// </summary>
        /// <param name="bundle">The bundle name</param>
        /// <param name="path">The resource path within the bundle</param>
        public ResourcePointerGeneric(string bundle = null, string path = null) : base(bundle, path)
        {
        }

        #endregion Methods
    }
}
