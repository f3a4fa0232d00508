/*
 * A singleton component that owns the running game mode instance, the scene loader, the time
 * manager and the custom update manager. LoadLevel runs the loader as a coroutine on this object,
 * and the loading controllers and listeners are registered on that loader. Unity's Update,
 * FixedUpdate and LateUpdate calls are forwarded to the custom update lists of the matching mode.
 * Assigning GameMode releases the old instance through ResourceManager before acquiring a new one,
 * and Clear, which also runs on destroy, releases it and resets time.
 */
using UnityEngine;
using Galnovo.Relays;

namespace Galnovo
{
    /// <summary>
    /// GameManager is the main entry point for initializing a game
    /// It handles game modes and scene loader
    /// </summary>
    public class GameManager : Singleton<GameManager>
    {
        private GameMode m_gameMode;

        private CustomUpdateManager m_customUpdateManager = new CustomUpdateManager();

        [SerializeField]
        private SceneLoader m_loading = new SceneLoader();
        /// <summary>
        /// This is created in Awake, so Time returns null and Clear cannot run before Awake.
        /// </summary>
        private TimeManager m_time;

        [SerializeField]
        private SceneDesc m_startScene = null;


        public GameMode GameMode
        {
            get
            {
                return m_gameMode;
            }
            set
            {
                // Release the inner pool owned by resource manger 
                Singleton<ResourceManager>.Instance.ReleaseInstance(m_gameMode, ResourceManager.ReleaseOption.DESTROY);

                // Assigning null only releases the old instance. A non-null value is instanced
                // under this object's transform, so the getter then returns the new instance, not
                // the value that was assigned.
                if (value != null)
                {
                    // acquire an instance for the given prefab
                    // use instancing to create gamemode object
                    m_gameMode = Singleton<ResourceManager>.Instance.AcquireInstance<GameMode>(value, transform);
                }
                else
                {
                    m_gameMode = null;
                }
            }
        }

        public bool IsLoading
        {
            get
            {
                return m_loading.IsRunning; 
            }
        }

        public ISceneDesc CurrentLevel
        {
            get
            {
                return m_loading.LevelToLoad;
            }
        }

        public TimeManager Time
        {
            get
            {
                return m_time;
            }
        }

        public CustomUpdateManager CustomUpdateManager
        {
            get
            {
                return m_customUpdateManager;
            }
        }

        // Methods 
        public T GetGameMode<T>() where T : GameMode
        {
            // Returns null when no mode is set or when the current mode is not a T.
            return GameMode as T;
        }

        public ISceneDesc StartScene
        {
            get
            {
                return m_startScene;
            }
        }

        public void LoadLevel(
        ISceneDesc scene, 
        GameMode.InitParam param = null)
        {

            // A null scene only logs an error, and no load starts.
            if (scene == null)
            {
                Log.Error("no start scene found", this);
                return;
            }

            // The load advances across frames as a coroutine on this component, and IsLoading
            // reports the loader's running state while it does.
            StartCoroutine(m_loading.Load(scene, param));
        }

        /// <summary>
        /// Register for blocking loading event
        /// </summary>
        public void SetLoadingController(SceneLoader.EventDelegate method, bool register)
        {
            m_loading.SetController(method, register);
        }

        /// <summary>
        /// Register for notifications about loading state
        /// Non blocking (use controller to block loading)
        /// </summary>
        public void SetLoadingListener(SceneLoader.LoadingDelegate method, bool register)
        {
            m_loading.SetListener(method, register);
        }

        public void Clear()
        {
            // Assigning through the property, rather than the field, makes sure the current
            // instance is released via ResourceManager.
            GameMode = null;

            m_time.Reset();
        }

        protected override void Awake()
        {
            base.Awake();
            m_time = new TimeManager();
        }

        protected virtual void Update()
        {
            // Each Unity callback runs the list for its own mode, so registered callbacks run in
            // step with this object's Update, FixedUpdate and LateUpdate.
            m_customUpdateManager.CallCustomUpdates(CustomUpdateManager.UpdateMode.DEFAULT);
        }

        protected virtual void FixedUpdate()
        {
            m_customUpdateManager.CallCustomUpdates(CustomUpdateManager.UpdateMode.FIXED);
        }

        protected virtual void LateUpdate()
        {
            m_customUpdateManager.CallCustomUpdates(CustomUpdateManager.UpdateMode.LATE);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Releases the game mode and resets time when the manager is destroyed.
            Clear();
        }
    }
}
