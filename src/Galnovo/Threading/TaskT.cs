using System;

namespace Galnovo.Threading
{
    /// <summary>
    /// A task that runs a function returning a value.
    /// </summary>
    public class Task<T> : Task
    {
        private Func<T> m_function;

        public Task(Func<T> function)
        {
            m_function = function;
        }

        protected override void Execute()
        {
            m_function();
        }
    }
}
