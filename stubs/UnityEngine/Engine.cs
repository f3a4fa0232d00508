// Not part of Unity's API: the host and the tests run frames and clear the world with it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal enum Phase
        {
            FixedUpdate,
            Update,
            EndOfFrame
        }

        internal static readonly List<GameObject> GameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> Operations = new List<AsyncOperation>();

        private static readonly List<KeyValuePair<Object, double>> s_destroys = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        // Settings, kept by Reset.
        public static float FrameStep { get; set; } = 1f / 60f;
        public static string PersistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "UnityPlayer", "persistent");
        public static string FirstSceneName { get; set; } = "Main";
        public static List<string> BuildScenes { get; } = new List<string>();

        // Set by Application.Quit.
        public static bool QuitRequested { get; internal set; }

        // One frame, in Unity's order: Start, FixedUpdate steps, Rewired's input events, Update, coroutines,
        // LateUpdate, OnGUI, end-of-frame coroutines, then the due Destroys and the scene loads and unloads.
        public static void Frame()
        {
            Time.BeginFrame(FrameStep);
            RunStarts();
            while (Time.BeginFixedStep())
            {
                try
                {
                    // Only FixedUpdate messages and WaitForFixedUpdate coroutines run in a fixed
                    // step; unlike Unity, no physics step or trigger and collision messages
                    // follow.
                    Broadcast("FixedUpdate");
                    RunCoroutines(Phase.FixedUpdate);
                }
                finally
                {
                    Time.s_inFixedStep = false;
                }
            }
            RunStarts();
            Rewired.ReInput.players.RaiseInputEvents();
            Broadcast("Update");
            RunCoroutines(Phase.Update);
            Broadcast("LateUpdate");
            // OnGUI is sent once a frame here; Unity sends it once for each IMGUI event, which
            // means at least a layout pass and a repaint pass every frame.
            Broadcast("OnGUI");
            RunCoroutines(Phase.EndOfFrame);
            // Scheduled Destroys take effect only here, after OnGUI and the end-of-frame
            // coroutines; Unity carries them out after the current Update loop, before rendering.
            RunDestroys();
            // Every queued AsyncOperation completes at the end of the frame it was queued in,
            // while in Unity a load can take several frames.
            RunOperations();
            Coroutines.RemoveAll(c => c.m_done);
            Behaviours.RemoveAll(b => b.m_destroyed);
            GameObjects.RemoveAll(g => g.m_destroyed);
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Frame();
            }
        }

        // Runs frames until the condition holds (checked before each frame); false if maxFrames ran out.
        public static bool RunUntil(Func<bool> condition, int maxFrames = 1000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                Frame();
            }
            return condition();
        }

        // Clears the world (every object is destroyed now, with OnDisable/OnDestroy), the clocks, the scenes,
        // the sceneLoaded handlers, the PlayerPrefs cache, QuitRequested, the input, input event delegates and
        // vibrations of the Rewired players and Steam's stats, and seeds Random with 0. Settings above are kept.
        public static void Reset()
        {
            for (int pass = 0; pass < 10 && GameObjects.Exists(g => !g.m_destroyed); pass++)
            {
                foreach (GameObject gameObject in GameObjects.ToArray())
                {
                    if (!gameObject.m_destroyed && gameObject.transform.parent == null)
                    {
                        Object.DestroyImmediate(gameObject);
                    }
                }
            }
            GameObjects.Clear();
            Behaviours.Clear();
            Coroutines.Clear();
            Operations.Clear();
            s_destroys.Clear();
            Time.Reset();
            SceneManager.Reset();
            SceneManager.ClearHandlers();
            PlayerPrefs.Reset();
            Random.InitState(0);
            Rewired.ReInput.players.ResetInput();
            Steamworks.SteamUserStats.Reset();
            QuitRequested = false;
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_time + delay));
        }

        // Calls a parameterless Unity message (any access, declared in the script's classes); a Start that
        // returns an IEnumerator runs as a coroutine.
        internal static void SendMessageTo(Object target, string message)
        {
            MethodInfo method = FindMessage(target.GetType(), message);
            if (method == null)
            {
                return;
            }
            object result = Call(target, method, null);
            IEnumerator routine = result as IEnumerator;
            MonoBehaviour behaviour = target as MonoBehaviour;
            if (routine != null && behaviour != null && message == "Start")
            {
                behaviour.StartCoroutine(routine);
            }
        }

        // Unity logs an exception thrown by a script and goes on.
        internal static object Call(Object target, MethodInfo method, object[] arguments)
        {
            try
            {
                return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        private static MethodInfo FindMessage(Type type, string message)
        {
            Dictionary<string, MethodInfo> methods;
            if (!s_messages.TryGetValue(type, out methods))
            {
                methods = new Dictionary<string, MethodInfo>();
                s_messages[type] = methods;
            }
            MethodInfo method;
            if (!methods.TryGetValue(message, out method))
            {
                for (Type t = type; method == null && t != null && !IsEngineBase(t); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[message] = method;
            }
            return method;
        }

        private static bool IsEngineBase(Type type)
        {
            return type == typeof(MonoBehaviour) || type == typeof(Behaviour) || type == typeof(Component)
                || type == typeof(ScriptableObject) || type == typeof(Object);
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour behaviour in Behaviours.ToArray())
            {
                if (!behaviour.m_started && behaviour.m_enabledActive && !behaviour.m_destroyed)
                {
                    behaviour.m_started = true;
                    SendMessageTo(behaviour, "Start");
                }
            }
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour behaviour in Behaviours.ToArray())
            {
                if (behaviour.m_started && behaviour.m_enabledActive && !behaviour.m_destroyed)
                {
                    SendMessageTo(behaviour, message);
                }
            }
        }

        private static void RunCoroutines(Phase phase)
        {
            foreach (Coroutine coroutine in Coroutines.ToArray())
            {
                if (!coroutine.m_done && coroutine.IsReady(phase))
                {
                    coroutine.Step();
                }
            }
        }

        private static void RunDestroys()
        {
            while (true)
            {
                List<KeyValuePair<Object, double>> due = s_destroys.FindAll(p => p.Value <= Time.s_time);
                if (due.Count == 0)
                {
                    return;
                }
                s_destroys.RemoveAll(p => p.Value <= Time.s_time);
                foreach (KeyValuePair<Object, double> pending in due)
                {
                    Object.DestroyImmediate(pending.Key);
                }
            }
        }

        private static void RunOperations()
        {
            AsyncOperation[] operations = Operations.ToArray();
            Operations.Clear();
            foreach (AsyncOperation operation in operations)
            {
                operation.Complete();
            }
        }
    }
}
