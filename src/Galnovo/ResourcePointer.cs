using System;
using System.Collections;
using UnityEngine;

namespace Galnovo
{
    [Serializable]
    public class ResourcePointer : ISerializationCallbackReceiver, IEquatable<ResourcePointer>
    {
        #region Delegates

        /// <summary>
        /// Called when a resource is loaded
        /// </summary>
        /// <param name="resource"></param>
        public delegate void LoadDelegate(ResourcePointer resource);

        #endregion Delegates

        #region Constants

        protected const string RESOURCE_FOLDER = "Resources/";

        #endregion Constants

        #region Fields

        /// <summary>
        /// The resource bundle
        /// </summary>
        [SerializeField]
        private string m_bundle;

        /// <summary>
        /// The resource's guid
        /// </summary>
        [SerializeField]
        private string m_guid;

        /// <summary>
        /// The resource's path
        /// </summary>
        [SerializeField]
        [UnityEngine.Serialization.FormerlySerializedAs("m_name")]
        private string m_path;

        /// <summary>
        /// The resource's file name
        /// </summary>
        [NonSerialized]
        private string m_name;

        /// <summary>
        /// The resource object if any is loaded already
        /// </summary>
        [NonSerialized]
        protected UnityEngine.Object m_resource;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets the resource type
        /// </summary>
        public virtual Type ResourceType
        {
            get => typeof(UnityEngine.Object);
        }

        /// <summary>
        /// Gets the bundle where the resource is stored
        /// </summary>
        public string Bundle => m_bundle;

        /// <summary>
        /// Get the resource's full path
        /// </summary>
        public string Path => m_path;

        /// <summary>
        /// Get the resource's name
        /// </summary>
        public string Name => m_name ?? (m_name = GetFileName(m_path));

        /// <summary>
        /// Get the resource's identifier
        /// </summary>
        public string Identifier => m_bundle + "\\" + m_path;

        /// <summary>
        /// Indicates if the resource is already loaded or not
        /// </summary>
        public bool IsLoaded => m_resource != null;

        /// <summary>
        /// Indicates if the resource is valid
        /// </summary>
        public bool IsValid => !string.IsNullOrEmpty(m_path) &&
                (!string.IsNullOrEmpty(m_bundle) || m_path.IndexOf(RESOURCE_FOLDER) >= 0);

        /// <summary>
        /// Gets the resource
        /// </summary>
        public UnityEngine.Object Resource
        {
            get => m_resource;
            protected set
            {
                if (m_resource != value)
                {
                    var previous = m_resource;

                    m_resource = value;

                    if (Application.isPlaying)
                    {
                        // Change notification happens only in play mode, so editor edits do not
                        // trigger it.
                        OnResourceChanged(previous, m_resource);
                    }
                }
            }
        }

        #endregion Fields

        #region Methods

        /// <summary>
        /// Retrieve the resource file name from its full path
        /// </summary>
        /// <param name="path">The resource's path</param>
        /// <returns>The resource's file name</returns>
        public static string GetFileName(string path)
        {
            if (path == null)
            {
                return path;
            }

            return System.IO.Path.GetFileNameWithoutExtension(path);
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ResourcePointer"/> class from another instance
        /// </summary>
        /// <param name="other">An other instance to copy data from</param>
        public ResourcePointer(ResourcePointer other)
        {
            if (other != null)
            {
                CopyFrom(other);
            }
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ResourcePointer"/> class
        /// </summary>
        /// <param name="bundle">The resource bundle</param>
        /// <param name="path">The resource path</param>
        public ResourcePointer(string bundle = null, string path = null)
        {
            // The two values are stored only together. If either is missing, both stay null.
            if (!string.IsNullOrEmpty(bundle) && !string.IsNullOrEmpty(path))
            {
                m_bundle = bundle;
                m_path = path;
            }
        }

        /// <summary>
        /// Copy this pointer data onto another instance
        /// </summary>
        /// <param name="other">The target instance</param>
        public void CopyTo(ResourcePointer other)
        {
            other.CopyFrom(this);
        }

        /// <summary>
        /// Copy other's pointer data onto this instance
        /// </summary>
        /// <param name="other">The other instance</param>
        public virtual void CopyFrom(ResourcePointer other)
        {
            m_bundle = other.m_bundle;
            m_path = other.m_path;
            m_guid = other.m_guid;
            m_name = other.m_name;

            // This goes through the setter, so in play mode OnResourceChanged fires for the copied
            // resource.
            this.Resource = other.m_resource;
        }

        /// <summary>
        /// Clear the instance
        /// </summary>
        public virtual void Clear()
        {
            m_bundle = null;
            m_path = null;
            m_guid = null;
            m_name = null;

            Unload();
        }

        /// <summary>
        /// Load the resource using a coroutine and call back when done
        /// </summary>
        /// <param name="callback">The call back</param>
        public virtual void LoadAsync(LoadDelegate callback = null)
        {
            // This does nothing more when already loaded, or when no manager exists. The callback
            // still runs.
            if (ResourceManager.IsInstanced && Resource == null)
            {
                ResourceManager.Instance.StartJob(LoadAsyncCoroutine(callback));
            }
            else if (callback != null)
            {
                callback(this);
            }
        }

        /// <summary>
        /// Loads the resource as async process (coroutine)
        /// </summary>
        public virtual IEnumerator LoadAsyncCoroutine(LoadDelegate callback = null)
        {
            // Wait until resource manager is online
            if (!string.IsNullOrEmpty(this.Path))
            {
                // Waits for bundle initialisation even for paths inside a Resources folder.
                if (ResourceManager.Instance != null && !ResourceManager.Instance.IsInitialized)
                {
                    yield return new WaitUntil(() => ResourceManager.Instance.IsInitialized);
                }

                var isMonoBehaviour = typeof(MonoBehaviour).IsAssignableFrom(this.ResourceType);

                // A MonoBehaviour cannot be loaded on its own, so its GameObject is loaded and the
                // component is taken from it afterwards.
                var loadType = isMonoBehaviour ? typeof(GameObject) : this.ResourceType;

                UnityEngine.Object result = null;
                bool done = false;

                //
                // Load resource
                //
                if (string.IsNullOrEmpty(this.Bundle))
                {
                    string path = this.Path;

                    int index = this.Path.IndexOf(RESOURCE_FOLDER);

                    if (index >= 0)
                    {
                        // The resource is stored somewhere within a 'Resources'
                        // folder. so remove all the folder prefix including the
                        // first 'Resources/' string.
                        // We also need to remove the extension because this is
                        // required using a path string as the function inteprets
                        // '.' (part of the file's extension as a a path element)
                        //
                        index += RESOURCE_FOLDER.Length;

                        // Example: for "Assets/Resources/Ui/Icon.png", the part after "Resources/"
                        // starts at 17 and the dot is at 24, so the substring is "Ui/Icon".
                        if (index <= path.Length)
                        {
                            int extensionIndex = this.Path.LastIndexOf('.');
                            // If the last dot comes before the Resources part, there is no
                            // extension, so the rest of the path is kept.
                            int length = extensionIndex < index ?
                                this.Path.Length - index : extensionIndex - index;

                            path = this.Path.Substring(index, length);
                        }

                        //
                        // Resource is stored in the project's resource directory so
                        // use Unity's resource load management
                        //
                        var request = Resources.LoadAsync(path, loadType);

                        yield return request;

                        result = request?.asset;
                        done = true;
                    }
                }

                //
                // Load from asset bundle
                //
                if (!done)
                {
                    var asset = AssetBundles.AssetBundleManager.LoadAssetAsync(this.Bundle, this.Path, loadType);

                    yield return asset;

                    result = asset?.GetAsset<UnityEngine.Object>();
                }

                //
                // Acquire instance
                if (isMonoBehaviour)
                {
                    // Resource is a MonoBehaviour so get its component
                    GameObject gameObject = result as GameObject;

                    // In this branch a failed load sets Resource to null without logging an error.
                    this.Resource = gameObject != null ? gameObject.GetComponent(this.ResourceType) : null;
                }
                else if (result != null)
                {
                    // Resource is just a plain resource so just provide a reference onto it
                    this.Resource = result;
                }
                else
                {
                    Log.Error(
                        $"{this.GetType().Name}: no resource loaded (Bundle:{this.Bundle}, Name:{this.Name})",
                        null);
                }
            }

            callback?.Invoke(this);
        }

        public virtual void OnAfterDeserialize()
        {
            // The GUID is dropped whenever the object is deserialized, so it is never kept at run
            // time.
            m_guid = null;
        }

        public virtual void OnBeforeSerialize()
        {
        }

        /// <summary>
        /// Unloads and release the resource
        /// </summary>
        public virtual void Unload()
        {
            Resource = null;
        }

        /// <summary>
        /// Compare with another instance
        /// </summary>
        /// <param name="other">The other instance</param>
        /// <returns>True if both objects are equal</returns>
        public bool Equals(ResourcePointer other)
        {
            if (other == null)
            {
                return false;
            }

            // The GUID and the loaded object are left out, so pointers to the same bundle and path
            // are equal.
            return string.Equals(m_bundle, other.m_bundle) && string.Equals(m_path, other.m_path);
        }

        /// <summary>
        /// Compare with another instance
        /// </summary>
        /// <param name="other">The other instance</param>
        /// <returns>True if both objects are equal</returns>
        public override bool Equals(object other)
        {
            return Equals(other as ResourcePointer);
        }

        /// <summary>
        /// Generates hash code of the instance
        /// </summary>
        /// <returns>The hash code</returns>
        public override int GetHashCode()
        {
            return Math.GenerateHashCode(m_bundle, m_path);
        }

        #endregion Methods

        #region Properties

        protected bool IsEditorMode
        {
            get
            {
                return false;
            }
        }
        #endregion Properties

        protected virtual void OnResourceChanged(UnityEngine.Object previous, UnityEngine.Object current)
        {
        }

        #region Nested types

        public class InstanceComparer : System.Collections.Generic.IEqualityComparer<ResourcePointer>
        {
            #region Methods

            public bool Equals(ResourcePointer x, ResourcePointer y)
            {
                // Compares by identity. It is meant for collections that must keep equal-valued
                // pointers apart.
                return (object)x == (object)y;
            }

            public int GetHashCode(ResourcePointer obj)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
            }

            #endregion Methods
        }

        #endregion Nested types
    }
}
