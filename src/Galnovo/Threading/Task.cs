using System;
using System.Threading;

namespace Galnovo.Threading
{
    /// <summary>
    /// A piece of work handed to a dispatcher or a task distributor, which runs it once.
    /// </summary>
    public class Task
    {
        private Action m_action;
        private ManualResetEventSlim m_finished = new ManualResetEventSlim(false);

        protected Task()
        {
        }

        private Task(Action action)
        {
            m_action = action;
        }

        public static Task Create(Action action)
        {
            return new Task(action);
        }

        public void Wait()
        {
            m_finished.Wait();
        }

        /// <summary>
        /// Exceptions are logged, and the task counts as finished either way.
        /// </summary>
        internal void Run()
        {
            try
            {
                Execute();
            }
            catch (Exception e)
            {
                Log.Error(e.ToString());
            }
            finally
            {
                m_finished.Set();
            }
        }

        protected virtual void Execute()
        {
            m_action();
        }
    }
}
