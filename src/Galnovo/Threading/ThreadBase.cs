using System;
using System.Threading;

namespace Galnovo.Threading
{
    /// <summary>
    /// A background thread running Run. Dispose asks it to stop; the work checks ShouldStop
    /// between its steps.
    /// </summary>
    public abstract class ThreadBase : IDisposable
    {
        private Thread m_thread;
        private volatile bool m_shouldStop = false;

        protected ThreadBase()
        {
            m_thread = new Thread(Run);
            m_thread.IsBackground = true;
        }

        public bool IsAlive
        {
            get { return m_thread.IsAlive; }
        }

        public bool ShouldStop
        {
            get { return m_shouldStop; }
        }

        public void Start()
        {
            m_thread.Start();
        }

        public void Dispose()
        {
            m_shouldStop = true;
        }

        protected abstract void Run();
    }
}
