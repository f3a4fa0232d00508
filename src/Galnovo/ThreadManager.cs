using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Galnovo.Threading;
using UnityEngine;

namespace Galnovo
{
public class ThreadManager : Singleton<ThreadManager>
{
    /// <summary>
    /// Is the application currently in the main thread?
    /// </summary>
    public static bool IsInMainThread
    {
        get
        {
            // This reports true before the singleton exists or before Awake has recorded the main
            // thread, so early callers are treated as on the main thread.
            return !IsInstanced || Singleton<ThreadManager>.Instance.m_mainThread == null || Singleton<ThreadManager>.Instance.m_mainThread == Thread.CurrentThread;
        }
    }

    /// <summary>
    /// The default dispatcher used by the game.
    /// </summary>
    public Dispatcher Dispatcher
    {
        get
        {
            return m_dispatcher;
        }
    }

    public TaskDistributor TaskDistributor
    {
        get
        {
            return m_taskDistributor;
        }
    }

    /// <summary>
    /// Creates a new threads and executes it.
    /// The threads created with this function will automatically start upon creation.
    /// </summary>
    /// <param name="action">Delegate to execute with the action thread.</param>
    /// <param name="autoStartThread">Automatically starts the execution of the thread when set to true.</param>
    /// <returns>Returns the instance of the created thread.</returns>
    public ActionThread CreateThread(Action<ActionThread> action, bool autoStartThread)
    {
        // Exceptions from the action are caught and logged here, so one failed thread does not
        // bring down its caller.
        var result = new ActionThread((currentThread) =>
        {
            try
            {
                action(currentThread);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }, autoStartThread);

        // Threads are registered so that Update can dispose them once they finish and OnDestroy
        // can dispose any still running.
        Singleton<ThreadManager>.Instance.RegisterThread(result);
        return result;
    }

    /// <summary>
    /// Creates a new threads and executes it.
    /// The threads created with this function will automatically start upon creation.
    /// </summary>
    /// <param name="action">Delegate to execute with the action thread.</param>
    /// <returns>Returns the instance of the created thread.</returns>
    public ActionThread CreateThread(Action<ActionThread> action)
    {
        return CreateThread(action, true);
    }

    /// <summary>
    /// Creates a new threads and executes it.
    /// The threads created with this function will automatically start upon creation.
    /// </summary>
    /// <param name="action">Delegate to execute with the action thread.</param>
    /// <param name="autoStartThread">Automatically starts the execution of the thread when set to true.</param>
    /// <returns>Returns the instance of the created thread.</returns>
    public ActionThread CreateThread(Action action, bool autoStartThread)
    {
        return CreateThread(thread => action(), autoStartThread);
    }

    /// <summary>
    /// Creates a new threads and executes it.
    /// The threads created with this function will automatically start upon creation.
    /// </summary>
    /// <param name="action">Delegate to execute with the action thread.</param>
    /// <returns>Returns the instance of the created thread.</returns>
    public ActionThread CreateThread(Action action)
    {
        return CreateThread(thread => action(), true);
    }

    /// <summary>
    /// Creates a new threads and executes it.
    /// The threads created with this function will automatically start upon creation.
    /// </summary>
    /// <param name="action">Coroutine to execute by the thread.</param>
    /// <param name="autoStartThread">Automatically starts the execution of the thread when set to true.</param>
    /// <returns>Returns the instance of the created thread.</returns>
    public ThreadBase CreateThread(Func<ThreadBase, IEnumerator> action, bool autoStartThread)
    {
        var result = new EnumeratableActionThread(action, autoStartThread);
        Singleton<ThreadManager>.Instance.RegisterThread(result);
        return result;
    }

    /// <summary>
    /// Creates a new threads and executes it.
    /// The threads created with this function will automatically start upon creation.
    /// </summary>
    /// <param name="action">Coroutine to execute by the thread.</param>
    /// <returns>Returns the instance of the created thread.</returns>
    public ThreadBase CreateThread(Func<ThreadBase, IEnumerator> action)
    {
        return CreateThread(action, true);
    }

    /// <summary>
    /// Creates a new threads and executes it.
    /// The threads created with this function will automatically start upon creation.
    /// </summary>
    /// <param name="action">Coroutine to execute by the thread.</param>
    /// <param name="autoStartThread">Automatically starts the execution of the thread when set to true.</param>
    /// <returns>Returns the instance of the created thread.</returns>
    public ThreadBase CreateThread(Func<IEnumerator> action, bool autoStartThread)
    {
        Func<ThreadBase, IEnumerator> func = delegate (ThreadBase thread) { return action(); };
        return CreateThread(func, autoStartThread);
    }

    /// <summary>
    /// Creates a new threads and executes it.
    /// The threads created with this function will automatically start upon creation.
    /// </summary>
    /// <param name="action">Coroutine to execute by the thread.</param>
    /// <returns>Returns the instance of the created thread.</returns>
    public ThreadBase CreateThread(Func<IEnumerator> action)
    {
        Func<ThreadBase, IEnumerator> func = delegate (ThreadBase thread) { return action(); };
        return CreateThread(func, true);
    }

    protected override void Awake()
    {
        base.Awake();

        // this if to allow subinstance of the ThreadManager, which is a singleton
        if (Instance == this)
        {
            // Awake runs on Unity's main thread, so that thread becomes the reference for
            // IsInMainThread.
            m_mainThread = Thread.CurrentThread;

            m_dispatcher = new Dispatcher();
            m_taskDistributor = new TaskDistributor("TaskDistributor");

            enabled = true;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        foreach (var thread in m_registeredThreads)
        {
            thread.Dispose();
        }

        if (m_dispatcher != null)
        {
            m_dispatcher.Dispose();
            m_dispatcher = null;
        }

        if (m_taskDistributor != null)
        {
            m_taskDistributor.Dispose();
            m_taskDistributor = null;
        }
    }

    protected void Update()
    {
        if (m_dispatcher != null)
        {
            // Tasks on the dispatcher run here, once per frame, on the main thread.
            m_dispatcher.ProcessTasks();
        }


        // go through all the registered threads and if one is finished, release it
        for (var i = 0; i < m_registeredThreads.Count; i++)
        {
            if (!m_registeredThreads[i].IsAlive)
            {
                // release the resources used by the thread
                m_registeredThreads[i].Dispose();

                // remove the thread from the list
                m_registeredThreads.RemoveAt(i--);
            }
        }
    }

    /// <summary>
    /// Registers a thread with the ThreadManager. Once complete, the thread will be removed from the list and it resources
    /// will be released.
    /// </summary>
    /// <param name="thread">Running thread.</param>
    private void RegisterThread(ThreadBase thread)
    {
        // A duplicate registration is ignored, so a thread is disposed only once.
        if (m_registeredThreads.Contains(thread))
        {
            return;
        }

        m_registeredThreads.Add(thread);
    }

    private List<ThreadBase> m_registeredThreads = new List<ThreadBase>();
    private Dispatcher m_dispatcher;
    private Thread m_mainThread;
    private TaskDistributor m_taskDistributor;
}
}
