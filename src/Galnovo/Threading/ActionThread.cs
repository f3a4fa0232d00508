using System;

namespace Galnovo.Threading
{
    /// <summary>
    /// Runs one action on its own thread; the action gets the thread so it can check ShouldStop.
    /// </summary>
    public class ActionThread : ThreadBase
    {
        private Action<ActionThread> m_action;

        public ActionThread(Action<ActionThread> action, bool autoStart)
        {
            m_action = action;
            if (autoStart)
            {
                Start();
            }
        }

        protected override void Run()
        {
            m_action(this);
        }
    }
}
