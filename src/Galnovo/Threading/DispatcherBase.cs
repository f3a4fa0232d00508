using System;
using System.Collections.Generic;

namespace Galnovo.Threading
{
    /// <summary>
    /// A queue of tasks that any thread may add to; subclasses decide which thread runs them.
    /// </summary>
    public abstract class DispatcherBase : IDisposable
    {
        private Queue<Task> m_tasks = new Queue<Task>();
        private bool m_disposed = false;

        public Task Dispatch(Action action)
        {
            return Dispatch(Task.Create(action));
        }

        public Task<T> Dispatch<T>(Func<T> function)
        {
            var task = new Task<T>(function);
            Dispatch(task);
            return task;
        }

        public virtual void Dispose()
        {
            lock (m_tasks)
            {
                m_disposed = true;
                m_tasks.Clear();
                System.Threading.Monitor.PulseAll(m_tasks);
            }
        }

        protected bool IsDisposed
        {
            get { lock (m_tasks) { return m_disposed; } }
        }

        protected virtual void OnTaskAdded()
        {
        }

        /// <summary>
        /// Takes the next task, or null when none is queued. With wait set, blocks until a task
        /// comes or the dispatcher is disposed.
        /// </summary>
        protected Task TakeTask(bool wait)
        {
            lock (m_tasks)
            {
                while (wait && m_tasks.Count == 0 && !m_disposed)
                {
                    System.Threading.Monitor.Wait(m_tasks);
                }
                return m_tasks.Count > 0 ? m_tasks.Dequeue() : null;
            }
        }

        private Task Dispatch(Task task)
        {
            lock (m_tasks)
            {
                if (!m_disposed)
                {
                    m_tasks.Enqueue(task);
                    System.Threading.Monitor.Pulse(m_tasks);
                }
            }
            OnTaskAdded();
            return task;
        }
    }
}
