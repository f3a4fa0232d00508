using System;
using System.Collections;

namespace Galnovo.Threading
{
    /// <summary>
    /// Steps a coroutine on its own thread until it ends or the thread is asked to stop. A yielded
    /// Task is waited for before the next step.
    /// </summary>
    public class EnumeratableActionThread : ThreadBase
    {
        private Func<ThreadBase, IEnumerator> m_action;

        public EnumeratableActionThread(Func<ThreadBase, IEnumerator> action, bool autoStart)
        {
            m_action = action;
            if (autoStart)
            {
                Start();
            }
        }

        protected override void Run()
        {
            IEnumerator steps = m_action(this);
            while (!ShouldStop && steps != null && steps.MoveNext())
            {
                Task task = steps.Current as Task;
                if (task != null)
                {
                    task.Wait();
                }
            }
        }
    }
}
