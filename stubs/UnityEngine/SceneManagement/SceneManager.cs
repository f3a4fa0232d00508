// Stand-in for UnityEngine.SceneManagement's SceneManager: scenes by name, no scene files; loads complete at the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// s_names maps handles to names, including the DontDestroyOnLoad handle, which never enters
    /// s_loaded. ActiveHandle calls Reset lazily when nothing is loaded, which creates the first
    /// scene. Handles come from s_nextHandle, which Reset leaves alone, so they are not reused.
    /// Loads and unloads are queued as operations in Engine.Operations. While sceneLoaded runs,
    /// s_filling points CreationHandle at the new scene.
    /// </summary>
    public static class SceneManager
    {
        internal const int DontDestroyOnLoadHandle = -1;

        private static readonly Dictionary<int, string> s_names = new Dictionary<int, string>();
        private static readonly List<int> s_loaded = new List<int>();
        private static int s_nextHandle;
        private static int s_active;
        private static int s_filling;

        // Raised when a scene has loaded, so the host can fill it: GameObjects made in a handler belong to that scene.
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCount
        {
            get { return s_loaded.Count; }
        }

        public static int sceneCountInBuildSettings
        {
            get { return Engine.BuildScenes.Count; }
        }

        public static Scene GetActiveScene()
        {
            return new Scene(ActiveHandle);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
            {
                return false;
            }
            s_active = scene.handle;
            return true;
        }

        public static Scene GetSceneAt(int index)
        {
            return new Scene(s_loaded[index]);
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (int handle in s_loaded)
            {
                if (s_names[handle] == name)
                {
                    return new Scene(handle);
                }
            }
            return new Scene();
        }

        /// <summary>
        /// Any name loads here, unlike Unity, which returns null for a scene that is not in the
        /// build settings.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            AsyncOperation operation = new AsyncOperation(() => Load(sceneName, mode));
            Engine.Operations.Add(operation);
            return operation;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return UnloadSceneAsync(GetSceneByName(sceneName));
        }

        // Unity does not unload the last loaded scene: null is returned then.
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded || s_loaded.Count <= 1)
            {
                return null;
            }
            AsyncOperation operation = new AsyncOperation(() => Unload(scene.handle));
            Engine.Operations.Add(operation);
            return operation;
        }

        internal static int ActiveHandle
        {
            get
            {
                if (s_loaded.Count == 0)
                {
                    Reset();
                }
                return s_active;
            }
        }

        // The scene that new GameObjects join.
        internal static int CreationHandle
        {
            get { return s_filling != 0 ? s_filling : ActiveHandle; }
        }

        internal static string NameOf(int handle)
        {
            string name;
            return s_names.TryGetValue(handle, out name) ? name : null;
        }

        internal static bool IsLoaded(int handle)
        {
            return handle == DontDestroyOnLoadHandle || s_loaded.Contains(handle);
        }

        internal static void Reset()
        {
            s_names.Clear();
            s_loaded.Clear();
            s_filling = 0;
            s_names[DontDestroyOnLoadHandle] = "DontDestroyOnLoad";
            s_active = Add(Engine.FirstSceneName);
        }

        internal static void ClearHandlers()
        {
            sceneLoaded = null;
        }

        private static int Add(string name)
        {
            int handle = ++s_nextHandle;
            s_names[handle] = name;
            s_loaded.Add(handle);
            return handle;
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                // Only handles in s_loaded are cleared, so objects under the DontDestroyOnLoad
                // handle survive a Single load.
                foreach (int handle in s_loaded.ToArray())
                {
                    DestroyRoots(handle);
                    s_names.Remove(handle);
                }
                s_loaded.Clear();
            }
            int loaded = Add(sceneName);
            if (mode == LoadSceneMode.Single)
            {
                s_active = loaded;
            }
            if (sceneLoaded != null)
            {
                s_filling = loaded;
                try
                {
                    sceneLoaded(new Scene(loaded), mode);
                }
                finally
                {
                    s_filling = 0;
                }
            }
        }

        private static void Unload(int handle)
        {
            if (!s_loaded.Contains(handle) || s_loaded.Count <= 1)
            {
                return;
            }
            DestroyRoots(handle);
            s_loaded.Remove(handle);
            s_names.Remove(handle);
            if (s_active == handle)
            {
                s_active = s_loaded[0];
            }
        }

        private static void DestroyRoots(int handle)
        {
            foreach (GameObject root in new Scene(handle).GetRootGameObjects())
            {
                Object.DestroyImmediate(root);
            }
        }
    }
}
