// Stand-in for UnityEngine's AsyncOperation: a background job (scene load, unload) that the Engine completes at the end of a frame.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private Action m_work;

        internal AsyncOperation(Action work)
        {
            m_work = work;
            isDone = work == null;
        }

        public bool isDone { get; private set; }

        internal void Complete()
        {
            if (isDone)
            {
                return;
            }
            Action work = m_work;
            m_work = null;
            work();
            isDone = true;
        }
    }
}
