using System;

namespace Galnovo.Threading
{
    /// <summary>
    /// A task that produces a value; Result waits for it.
    /// </summary>
    public class Task<T> : Task
    {
        private Func<T> m_function;
        private T m_result;

        public Task(Func<T> function)
        {
            m_function = function;
        }

        public T Result
        {
            get
            {
                Wait();
                return m_result;
            }
        }

        protected override void Execute()
        {
            m_result = m_function();
        }
    }
}
