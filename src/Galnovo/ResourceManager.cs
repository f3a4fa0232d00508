using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;

namespace Galnovo
{
    /// <summary>
    /// Resource Management class which handles all the loading of game
    /// reources in the current instance of the game
    /// </summary>
    public class ResourceManager : Singleton<ResourceManager>
    {
        #region Constants

        /// <summary>
        /// The default value for the maximal delta time between two resource
        /// frame updates
        /// </summary>
        private const float DEFAULT_MAX_DELTA_TIME = 1.0f / 15.0f;

        #endregion Constants

        #region Fields

        /// <summary>
        /// The set of running coroutines
        /// </summary>
        private HashSet<ResourceCoroutine> m_coroutines = new HashSet<ResourceCoroutine>();

        /// <summary>
        /// The pool container
        /// </summary>
        [NonSerialized]
        private GameObject m_containers;

        /// <summary>
        /// The pool of different kind of objects
        /// </summary>
        private Dictionary<GameObject, PoolData> m_pools =
            new Dictionary<GameObject, PoolData>();

        /// <summary>
        /// Track destroyable objects to make sure they are destroyed before
        /// completing scene changes.
        /// </summary>
        /// <remarks>
        /// This is a bit hacky but allows us to wait for all GameObjects
        /// destruction  when we destroy the default Container. Scene unload
        /// will not complete until all objects are destroyed. This is required
        /// when the destruction of Object requires interaction
        /// with already unloaded instance or objects.
        /// </remarks>
        private HashSet<GameObject> m_objectsBeingDestroyed =
            new HashSet<GameObject>();

        /// <summary>
        /// Should this application load asset bundles?
        /// </summary>
        [SerializeField]
        private bool m_useAssetBundles = true;

        /// <summary>
        /// The minimal delta time of wall time between two updates of the
        /// resource jobs
        /// </summary>
        [SerializeField]
        private float m_maxGameDeltaTime = DEFAULT_MAX_DELTA_TIME;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets a value indicating whether the game needs to update
        /// </summary>
        public static bool GameNeedsUpdate
        {
            get
            {
                // Zero or a negative limit turns throttling off, so jobs never yield for frame
                // time. The test compares the wall clock now with the wall clock at the start of
                // this frame. With the default limit of 1/15 s (about 66.7 ms), a job yields once
                // this frame has run 66.7 ms or more.
                return (s_maxGameDeltaTime > 0)
                    && ((Time.realtimeSinceStartup -
                        Time.unscaledTime) >= s_maxGameDeltaTime);
            }
        }

        /// <summary>
        /// Gets a value indicating whether a coroutine is running
        /// </summary>
        public bool IsRunning
        {
            // Scene loading waits on this flag. Any registered coroutine, including asset bundle
            // initialisation, keeps it true.
            get => m_coroutines.Count > 0;
        }

        /// <summary>
        /// Returns if the module has finished initialization.
        /// </summary>
        public bool IsInitialized { get; private set; }

        #region Static variables

        /// <summary>
        /// The current value for the maximal delta time between two resource
        /// frame updates
        /// </summary>
        private static float s_maxGameDeltaTime = DEFAULT_MAX_DELTA_TIME;

        #endregion Static variables

        #endregion Properties

        #region Methods

        #region Instance management

        /// <summary>
        /// Acquire an instance
        /// </summary>
        /// <param name="prefab">The prefab</param>
        /// <param name="parent">The instance parent</param>
        /// <param name="create">Will instantiate a new instance if none remain available. This makes the request guaranteed to succeed</param>
        /// <param name="activate">Should the instance be activated immediately</param>
        /// <returns>The instance</returns>
        /// <remarks>Note the instance needs to be released when not used anymore.</remarks>
        public GameObject AcquireInstance(GameObject prefab, Transform parent, bool create = true, bool activate = true)
        {
            // FindPool with create false returns null for an unknown prefab. FindPool throws when
            // prefab is null, because a Dictionary rejects null keys.
            PoolData data = FindPool(prefab, create);

            if (data == null)
            {
                return null;
            }

            // With no parent, the instance goes under the manager itself. The manager is active,
            // unlike the inactive pool container.
            return data.AcquireInstance(create, parent != null ? parent : this.transform, activate);
        }

        /// <summary>
        /// Acquire an instance
        /// </summary>
        /// <typeparam name="T">The type stored inside the prefab</typeparam>
        /// <param name="prefab">The prefab</param>
        /// <param name="parent">The instance parent</param>
        /// <param name="create">Will instantiate a new instance if none remain available. This makes the request guaranteed to succeed</param>
        /// <param name="activate">Should the instance be activated immediately</param>
        /// <returns>The instance</returns>
        /// <remarks>Note the instance needs to be released when not used anymore.</remarks>
        public T AcquireInstance<T>(GameObject prefab, Transform parent, bool create = true, bool activate = true)
            where T : Component
        {
            var behaviour = (prefab != null) ? prefab.GetComponent<T>() : null;

            if (behaviour == null)
            {
                Log.Error(string.Format("{0}: no component '{1}' found in prefab '{2}'",
                    typeof(ResourceManager).Name,
                    typeof(T).Name,
                    prefab != null ? prefab.name : "null"), this);

                return null;
            }
            else
            {
                // The component is looked up again here. This picks the T-typed overload rather
                // than calling this method again.
                return AcquireInstance<T>(prefab.GetComponent<T>(), parent, create, activate);
            }
        }

        /// <summary>
        /// Acquire an instance
        /// </summary>
        /// <typeparam name="T">The type stored inside the prefab</typeparam>
        /// <param name="prefab">The prefab</param>
        /// <param name="parent">The instance parent</param>
        /// <param name="create">Will instantiate a new instance if none remain available. This makes the request guaranteed to succeed</param>
        /// <param name="activate">Should the instance be activated immediately</param>
        /// <returns>The instance</returns>
        /// <remarks>Note the instance needs to be released when not used anymore.</remarks>
        public T AcquireInstance<T>(T prefab, Transform parent, bool create = true, bool activate = true)
            where T : Component
        {
            if (prefab == null)
            {
                Log.Error(string.Format("{0}: invalid prefab",
                    typeof(ResourceManager).Name), this);
                return null;
            }

            GameObject instance = AcquireInstance(prefab.gameObject, parent, create, activate);

            // The prefab had T, so an instance without T means that component was removed or the
            // instance was changed after it was created.
            T pref = (instance != null) ? instance.GetComponent<T>() : null;

            if (instance != null && pref == null)
            {
                Log.Error(string.Format("{0}: no behaviour '{1}' found in '{2}'",
                    typeof(ResourceManager).Name,
                    typeof(T).Name,
                    instance.name), this);

                // With create set, the instance may be a fresh one made only for this call, so it
                // is destroyed rather than kept in the pool.
                ReleaseInstance(instance, create ?
                    ReleaseOption.DESTROY : ReleaseOption.KEEP);
            }

            return pref;
        }

        /// <summary>
        /// Acquire an instance
        /// </summary>
        /// <param name="prefab">The object</param>
        /// <param name="parent">The instance parent</param>
        /// <param name="position">The instance world position</param>
        /// <param name="rotation">The instance world rotation</param>
        /// <param name="create">Will instantiate a new instance if none remain available. This makes the request guaranteed to succeed</param>
        /// <param name="activate">Should the instance be activated immediately</param>
        /// <returns>The instance</returns>
        /// <remarks>Note the instance needs to be released when not used anymore.</remarks>
        public GameObject AcquireInstance(GameObject prefab, Transform parent, Vector3 position, Quaternion rotation, bool create = true, bool activate = true)
        {
            // The instance is acquired inactive so position and rotation are set before it wakes.
            // Its OnEnable then sees the final transform.
            GameObject instance = AcquireInstance(prefab, parent, create, false);

            if (instance != null)
            {
                instance.transform.position = position;
                instance.transform.rotation = rotation;

                if (activate)
                {
                    instance.SetActive(activate);
                }
            }

            return instance;
        }

        /// <summary>
        /// Acquire an instance
        /// </summary>
        /// <typeparam name="T">The type stored inside the prefab</typeparam>
        /// <param name="prefab">The prefab</param>
        /// <param name="parent">The instance parent</param>
        /// <param name="position">The instance world position</param>
        /// <param name="rotation">The instance world rotation</param>
        /// <param name="create">Will instantiate a new instance if none remain available. This makes the request guaranteed to succeed</param>
        /// <param name="activate">Should the instance be activated immediately</param>
        /// <returns>The instance</returns>
        /// <remarks>Note the instance needs to be released when not used anymore.</remarks>
        public T AcquireInstance<T>(GameObject prefab, Transform parent, Vector3 position, Quaternion rotation, bool create = true, bool activate = true)
            where T : Component
        {
            // The instance is acquired inactive so position and rotation are set before it wakes,
            // as in the GameObject overload above.
            T behaviour = AcquireInstance<T>(prefab, parent, create, false);

            if (behaviour != null)
            {
                behaviour.transform.position = position;
                behaviour.transform.rotation = rotation;

                if (activate)
                {
                    behaviour.gameObject.SetActive(activate);
                }
            }

            return behaviour;
        }

        /// <summary>
        /// Clear all the pools
        /// </summary>
        public void Clear()
        {
            foreach (var pool in m_pools.Values)
            {
                // Each pool destroys its container and any instances it still counts as in use,
                // and then nulls its sets. This is why the dictionary is cleared straight after.
                pool.Destroy();
            }

            m_pools.Clear();
        }

        #endregion Instance management

        #region Load management

        /// <summary>
        /// Initializes the module (coroutine).
        /// </summary>
        public IEnumerator Initialize()
        {
            if (!IsInitialized)
            {
                UpdateAssetBundleLog();

                // Bundles are looked up in a folder named after the current platform.
                AssetBundles.AssetBundleManager.SetSourceAssetBundleDirectory("/" + AssetBundles.Utility.GetPlatformName());

                AssetBundles.AssetBundleLoadManifestOperation operation = AssetBundles.AssetBundleManager.Initialize();

                // The wait ends when there is no manifest operation, or when it is done and Update
                // reports nothing left to do.
                yield return new WaitUntil(() => operation == null || (operation.IsDone() && !operation.Update()));

                // This is set even when the manifest failed or was missing. Callers waiting on
                // IsInitialized are released either way.
                this.IsInitialized = true;
            }
        }

        #region Load object

        /// <summary>
        /// Load object(s) into the pool
        /// </summary>
        /// <param name="prefab">The object</param>
        /// <param name="poolSize">The required pool size after completion</param>
        /// <param name="callback">The callback</param>
        public IEnumerator Load(GameObject prefab, int poolSize, PoolDelegate callback = null)
        {
            PoolData data = FindPool(prefab, true);

            // Pools only grow. If the free count already meets poolSize, only the callback runs.
            yield return StartJob(data.IncreaseSize(poolSize, callback));
        }

        /// <summary>
        /// Load object(s) into the pool
        /// </summary>
        /// <param name="component">The prefab containing the component to load</param>
        /// <param name="poolSize">The required pool size after completion</param>
        /// <param name="callback">The callback</param>
        public IEnumerator Load(Component component, int poolSize, PoolDelegate callback = null)
        {
            // Component overload; pools are keyed by the component's GameObject, so it shares the
            // pool with the GameObject overload.
            PoolData data = FindPool(component.gameObject, true);

            yield return StartJob(data.IncreaseSize(poolSize, callback));
        }

        #endregion Load object

        #endregion Load management

        #region Update loop

        /// <summary>
        /// Release an instance
        /// </summary>
        /// <param name="instance">The instance</param>
        /// <param name="option">The release option</param>
        public void ReleaseInstance(GameObject instance, ReleaseOption option = ReleaseOption.KEEP)
        {
            if (instance == null)
            {
                return;
            }

            // Pools are searched one by one, so the cost grows with the number of prefabs pooled.
            // The first pool that owns the instance handles it.
            foreach (var pool in m_pools.Values)
            {
                if (pool.ReleaseInstance(instance, option))
                {
                    if (option == ReleaseOption.DESTROY)
                    {
                        // Add instance to the list of instances being destroyed
                        m_objectsBeingDestroyed.Add(instance);
                    }
                    return;
                }
            }

            // Not found so destroy
            UnityEngine.Object.Destroy(instance);
        }

        /// <summary>
        /// Release an instance
        /// </summary>
        /// <typeparam name="T">The type stored inside the prefab</typeparam>
        /// <param name="instance">The instance</param>
        /// <param name="option">The release option</param>
        public void ReleaseInstance<T>(T instance, ReleaseOption option = ReleaseOption.KEEP) where T : Component
        {
            if (instance != null)
            {
                ReleaseInstance(instance.gameObject, option);
            }
        }

        /// <summary>
        /// Check if a job is running
        /// </summary>
        /// <param name="coroutine">Coroutine object</param>
        /// <returns>Whether the job is running or not</returns>
        public bool IsJobRunning(Coroutine coroutine)
        {
            return FindJob(coroutine) != null;
        }

        /// <summary>
        /// Starts the specified routine job.
        /// </summary>
        public Coroutine StartJob(IEnumerator routine, Action onFinishCallback = null)
        {
            // The job registers itself while it runs, which keeps IsRunning true and holds back
            // scene loading.
            ResourceCoroutine job = new ResourceCoroutine(routine, onFinishCallback);

            return job.Start();
        }

        /// <summary>
        /// Stops the specified routine job.
        /// </summary>
        public void StopJob(Coroutine coroutine)
        {
            ResourceCoroutine job = FindJob(coroutine);

            if (job != null)
            {
                job.Stop();
            }
        }

        /// <summary>
        /// Register a coroutine
        /// </summary>
        /// <param name="coroutine">Coroutine being registered</param>
        /// <param name="register">Whether to register or unregister</param>
        public void RegisterCoroutine(ResourceCoroutine coroutine, bool register)
        {
            if (coroutine != null)
            {
                if (register)
                {
                    // This is a HashSet, so registering twice has no effect.
                    m_coroutines.Add(coroutine);
                }
                else
                {
                    m_coroutines.Remove(coroutine);
                }
            }
        }

        #endregion Update loop

        #region Console commands

        public static void OnAssetBundleLog(ConsoleCommand.Parameters parameters)
        {
            UpdateAssetBundleLog();
        }

        protected static void UpdateAssetBundleLog()
        {
            // Full bundle logging follows the LogAssetBundle preference; otherwise only errors are
            // logged.
            AssetBundles.AssetBundleManager.logMode =
                GamePreferences.LogAssetBundle.Value ? AssetBundles.AssetBundleManager.LogMode.All
                                                : AssetBundles.AssetBundleManager.LogMode.Error;
        }

        #endregion Console commands

        /// <summary>
        /// Finds the job. O(n)
        /// </summary>
        /// <returns>The job.</returns>
        /// <param name="coroutine">Coroutine.</param>
        protected ResourceCoroutine FindJob(Coroutine coroutine)
        {
            // Searches every running job, matching by the Unity Coroutine handle.
            foreach (var job in m_coroutines)
            {
                if (job.Coroutine == coroutine)
                {
                    return job;
                }
            }

            return null;
        }

        /// <summary>
        /// Called before the object is destroyed
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            // The GameManager may already be gone during shutdown, so it is not touched then.
            if (GameManager.IsInstanced)
            {
                GameManager.Instance.SetLoadingListener(OnLoading, false);
                GameManager.Instance.SetLoadingController(OnLoadingCheck, false);
            }
        }

        /// <summary>
        /// Called as soon as the object is loaded
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // The root pool container is inactive, so instances parented under it stay inactive
            // even if something calls SetActive on them.
            m_containers = new GameObject("Pool");
            m_containers.SetActive(false);
            m_containers.transform.SetParent(this.transform);

            if (m_useAssetBundles)
            {
                // Bundle initialisation runs as a tracked job, so scene loading waits for the
                // manifest.
                Instance.StartJob(Instance.Initialize());
            }
        }

        /// <summary>
        /// Called on the first update, before any update
        /// </summary>
        protected void Start()
        {
            // The serialized limit is copied to a static in Start, not Awake. GameNeedsUpdate uses
            // the default until this runs.
            s_maxGameDeltaTime = m_maxGameDeltaTime;

            if (GameManager.IsInstanced)
            {
                GameManager.Instance.SetLoadingListener(OnLoading, true);
                GameManager.Instance.SetLoadingController(OnLoadingCheck, true);
            }
        }

        /// <summary>
        /// Find the pool data for an object prefab
        /// </summary>
        /// <param name="prefab">The prefab</param>
        /// <param name="create">Should the pool be created if not already existing?</param>
        /// <returns>The pool data</returns>
        private PoolData FindPool(GameObject prefab, bool create)
        {
            PoolData data = null;

            // The non-short-circuit & means TryGetValue always runs first and fills data, whether
            // or not create is set.
            if (!m_pools.TryGetValue(prefab, out data) & create)
            {
                data = new PoolData(m_containers.transform, prefab);

                m_pools.Add(prefab, data);
            }

            return data;
        }

        /// <summary>
        /// Handle loading events
        /// </summary>
        /// <param name="evt">The event</param>
        private void OnLoading(SceneLoader.Event evt)
        {
            if (evt == SceneLoader.Event.UNLOAD)
            {
                // Pools are cleared before unloading unused assets, so pooled instances no longer
                // keep their assets alive.
                Clear();

                Resources.UnloadUnusedAssets();

                System.GC.Collect();
            }
        }

        /// <summary>
        /// Handle loading events
        /// </summary>
        /// <param name="evt">The event</param>
        /// <returns>True to indicate that the process has completed</returns>
        private bool OnLoadingCheck(SceneLoader.Event evt)
        {
            switch (evt)
            {
                case SceneLoader.Event.UNLOAD:
                    // On unload, the scene change waits until every instance destroyed through a
                    // pool is really gone.
                    return AreAllObjectsDestroyed();

                case SceneLoader.Event.SCENE_LOADED:
                case SceneLoader.Event.GAME_LOADED:
                    // Once loaded, the scene change waits until no resource job is running.
                    return !this.IsRunning;

                default:
                    return true;
            }
        }

        /// <summary>
        /// Checks if all destroyable objects are destroyed
        /// </summary>
        /// <remarks>Required to wait for destruction until scene switch</remarks>
        /// <returns>True if all objects are destroyed</returns>
        private bool AreAllObjectsDestroyed()
        {
            var enumerator = m_objectsBeingDestroyed.GetEnumerator();

            while (enumerator.MoveNext())
            {
                // A destroyed Unity object compares equal to null while its C# reference is still
                // held in the set.
                if (enumerator.Current == null)
                {
                    m_objectsBeingDestroyed.Remove(enumerator.Current);
                    // Removing an item breaks the current enumerator, so the scan starts over from
                    // the beginning.
                    enumerator = m_objectsBeingDestroyed.GetEnumerator();
                }
            }

            return m_objectsBeingDestroyed.Count == 0;
        }

        #endregion Methods

        #region Nested types

        /// <summary>
        /// A structure containing context useful for loading and
        /// instantiating assets
        /// </summary>
        public class LoadContext : PoolManager.IObject
        {
            #region Fields

            /// <summary>
            /// The set of ignored coroutines
            /// </summary>
            private HashSet<ResourceCoroutine> m_coroutines =
                new HashSet<ResourceCoroutine>();

            #endregion Fields

            #region Properties

            /// <summary>
            /// Gets a value indicating if loading is still ongoing
            /// </summary>
            public bool IsLoading
            {
                get
                {
                    if (ResourceManager.IsInstanced)
                    {
                        // The context counts as loading if any job is running that was not already
                        // running when it was created, or that was not ignored later.
                        var cours = Instance.m_coroutines;

                        foreach (var coroutine in cours)
                        {
                            if (!this.m_coroutines.Contains(coroutine))
                            {
                                return true;
                            }
                        }
                    }

                    return false;
                }
            }

            #endregion Properties

            #region Methods

            /// <summary>
            /// Create a new context
            /// </summary>
            /// <returns>The new context</returns>
            public static LoadContext Create()
            {
                // Contexts are pooled. Reset clears the snapshot before reuse, so no earlier
                // snapshot leaks in.
                var context = PoolManager.Acquire<LoadContext>();

                {
                    if (ResourceManager.IsInstanced)
                    {
                        var cours = Instance.m_coroutines;

                        foreach (var coroutine in cours)
                        {
                            context.m_coroutines.Add(coroutine);
                        }
                    }
                }

                return context;
            }

            /// <summary>
            /// Releases the context
            /// </summary>
            /// <param name="instance">The instance of the context</param>
            public static void Release(ref LoadContext instance)
            {
                PoolManager.Release(ref instance);
            }

            /// <summary>
            /// Reset the context
            /// </summary>
            public void Reset()
            {
                m_coroutines.Clear();
            }

            /// <summary>
            /// Ignore a coroutine
            /// </summary>
            /// <param name="coroutine">The coroutine to ignore</param>
            public void IgnoreCoroutine(Coroutine coroutine)
            {
                //
                // Loading check can require more than one loading frame.
                // To avoid this loop, make sure that it checks if the currently
                // loaded set of coroutines as changed
                //
                var cours = Instance.m_coroutines;

                // If the coroutine is not found, nothing is added. A job that has already finished
                // needs no ignoring.
                foreach (var cour in cours)
                {
                    if (coroutine == cour.Coroutine)
                    {
                        m_coroutines.Add(cour);
                        return;
                    }
                }
            }

            #endregion Methods
        }

        /// <summary>
        /// Pool management for a given object
        /// </summary>
        private class PoolData
        {
            #region Fields

            /// <summary>
            /// The prefab container
            /// </summary>
            private Transform m_container;

            /// <summary>
            /// The parent
            /// </summary>
            private Transform m_parent;

            /// <summary>
            /// The prefab
            /// </summary>
            private GameObject m_prefab;

            /// <summary>
            /// The pool of free object instances
            /// </summary>
            private AHashSet<GameObject> m_pool = new AHashSet<GameObject>();

            /// <summary>
            /// The pool of used object instances
            /// </summary>
            private AHashSet<GameObject> m_used = new AHashSet<GameObject>();

            #endregion Fields

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="PoolData"/> class.
            /// </summary>
            /// <param name="parent">The parent for the containers</param>
            /// <param name="prefab">The prefab</param>
            public PoolData(Transform parent, GameObject prefab)
            {
                m_parent = parent;
                m_prefab = prefab;
            }

            #endregion Constructors

            #region Methods

            /// <summary>
            /// Acquire an instance
            /// </summary>
            /// <param name="create">Will instantiate a new instance if none remain available. This makes the request guaranteed to succeed</param>
            /// <param name="parent">The instance parent</param>
            /// <param name="activate">Should the instance be activated immediately</param>
            public GameObject AcquireInstance(bool create, Transform parent, bool activate)
            {
                // Create one instance into the free set, then call again with create false so the
                // normal take path runs. This leaves at most one level of recursion.
                if ((create == true) && (m_pool.Count <= 0))
                {
                    CreateInstance();
                    return AcquireInstance(false, parent, activate);
                }

                // Peek is assumed to give null on an empty set, which falls through to the warning
                // branch.
                GameObject instance = m_pool.Peek();

                if (instance != null)
                {
                    m_pool.Remove(instance);
                    m_used.Add(instance);

                    // SetActive runs before the instance is reparented from the pool container, so
                    // its final placement is applied after activation.
                    instance.SetActive(activate);

                    SetParent(instance, parent);
                }
                else
                {
                    Log.Warning(string.Format("{0}: instance not found for '{1}'",
                        typeof(ResourceManager).Name, m_prefab.name), m_container);
                }

                return instance;
            }

            /// <summary>
            /// Destroy the pool
            /// </summary>
            public void Destroy()
            {
                DestroyContainer();

                // Only instances that are still loose or still under the manager count as leaked.
                // Those parented elsewhere stay alive.
                var enumerator = m_used.GetEnumerator();

                while (enumerator.MoveNext())
                {
                    var obj = enumerator.Current;

                    if (obj != null)
                    {
                        if ((obj.transform.parent == null) ||
                            (obj.GetComponentInParent<ResourceManager>() != null))
                        {
                            Log.Warning(string.Format("{0}: instance '{1}' was not released",
                                typeof(ResourceManager).Name, obj.name), m_container);

                            // Releasing changes m_used, so the enumerator is rebuilt and the scan
                            // starts again.
                            ReleaseInstance(obj, ReleaseOption.DESTROY);
                            enumerator = m_used.GetEnumerator();
                        }
                    }
                }

                // The pool cannot be used after Destroy. Any later call on it throws.
                m_pool = null;
                m_used = null;
            }

            /// <summary>
            /// Increase the pool size (coroutine)
            /// </summary>
            /// <param name="size">The requested size</param>
            /// <param name="callback">The callback after completion</param>
            public IEnumerator IncreaseSize(int size, PoolDelegate callback)
            {
                // Each step adds one instance. It creates it as free, and the release below does
                // nothing because it is not marked as in use.
                while (m_pool.Count < size)
                {
                    GameObject instance = CreateInstance();
                    ReleaseInstance(instance, ReleaseOption.KEEP);

                    // The loop yields while the frame is over its time limit, which spreads large
                    // pools over several frames.
                    while (GameNeedsUpdate)
                    {
                        yield return null;
                    }
                }

                if (callback != null)
                {
                    callback(m_prefab);
                }
            }

            /// <summary>
            /// Releases an instance
            /// </summary>
            /// <param name="instance">The instance to release</param>
            /// <param name="option">The release option</param>
            /// <returns>True if successfully released. False otherwise (Not a managed instance)</returns>
            public bool ReleaseInstance(GameObject instance, ReleaseOption option)
            {
                // Only instances this pool handed out are accepted. A second release returns
                // false, so the manager moves on to the next pool.
                if (m_used.Remove(instance))
                {
                    switch (option)
                    {
                        case ReleaseOption.KEEP:
                            // The container is made only when needed. On scene unload, Destroy
                            // removes it along with the free instances parented under it.
                            CreateContainer();
                            m_pool.Add(instance);

                            instance.SetActive(false);

                            SetParent(instance, m_container);
                            break;

                        case ReleaseOption.DESTROY:
                            UnityEngine.Object.Destroy(instance);
                            break;
                    }

                    return true;
                }

                return false;
            }

            /// <summary>
            /// Creates the container if not existing yet
            /// </summary>
            private void CreateContainer()
            {
                if (m_container == null)
                {
                    m_container = (new GameObject(m_prefab.name)).transform;
                    m_container.transform.SetParent(this.m_parent);
                    m_container.gameObject.SetActive(false);
                }
            }

            /// <summary>
            /// Create a new instance and add it to the pool
            /// </summary>
            /// <returns>The created instance</returns>
            private GameObject CreateInstance()
            {
                // New instances start under the inactive container for this prefab.
                CreateContainer();
                GameObject instance = UnityEngine.Object.Instantiate(m_prefab, m_container);
                instance.SetActive(false);

                m_pool.Add(instance);
                return instance;
            }

            /// <summary>
            /// Destroy the container
            /// </summary>
            private void DestroyContainer()
            {
                if (m_container != null)
                {
                    UnityEngine.Object.Destroy(m_container.gameObject);
                    m_container = null;
                }
            }

            /// <summary>
            /// Set the instance's parent
            /// </summary>
            /// <param name="instance">The instance</param>
            /// <param name="parent">The new parent</param>
            private void SetParent(GameObject instance, Transform parent)
            {
                instance.transform.SetParent(parent);
                // Local position, rotation and scale are reset to the prefab's values, so each new
                // parent sees the instance as it looked in the prefab.
                instance.transform.localPosition = m_prefab.transform.localPosition;
                instance.transform.localRotation = m_prefab.transform.localRotation;
                instance.transform.localScale = m_prefab.transform.localScale;
            }
            #endregion Methods
        }

        #endregion Nested types

        #region Delegates

        /// <summary>
        /// Called when an object has been loaded into the pool
        /// </summary>
        /// <param name="prefab">The object</param>
        public delegate void PoolDelegate(GameObject prefab);

        /// <summary>
        /// Release options
        /// </summary>
        public enum ReleaseOption
        {
            /// <summary>
            /// Keep an iddle instance for later use
            /// </summary>
            KEEP,

            /// <summary>
            /// Fully destroy the instance
            /// </summary>
            DESTROY
        }
        #endregion Delegates
    }
}
