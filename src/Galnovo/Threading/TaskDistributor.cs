using System.Threading;

namespace Galnovo.Threading
{
    /// <summary>
    /// Runs the tasks dispatched to it, in order, on a worker thread of its own, started with the
    /// first task.
    /// </summary>
    public class TaskDistributor : DispatcherBase
    {
        private string m_name;
        private Thread m_worker;

        public TaskDistributor(string name)
        {
            m_name = name;
        }

        protected override void OnTaskAdded()
        {
            lock (this)
            {
                if (m_worker == null && !IsDisposed)
                {
                    m_worker = new Thread(Work);
                    m_worker.Name = m_name;
                    m_worker.IsBackground = true;
                    m_worker.Start();
                }
            }
        }

        private void Work()
        {
            for (Task task = TakeTask(true); task != null; task = TakeTask(true))
            {
                task.Run();
            }
        }
    }
}
