// Stand-in for UnityEngine's Coroutine: a running IEnumerator of a MonoBehaviour, stepped by the Engine's frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        private enum Wait
        {
            NextFrame,
            ScaledTime,
            FixedUpdate,
            EndOfFrame,
            Operation,
            OtherCoroutine
        }

        internal readonly MonoBehaviour m_owner;
        private readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        private Wait m_wait;
        private int m_frame;
        private double m_until;
        private object m_waitFor;
        internal bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_stack.Push(routine);
        }

        internal void Stop()
        {
            m_done = true;
            m_owner.m_coroutines.Remove(this);
        }

        // Is this coroutine ready to go on in the given phase of the frame?
        internal bool IsReady(Engine.Phase phase)
        {
            switch (m_wait)
            {
                case Wait.FixedUpdate:
                    return phase == Engine.Phase.FixedUpdate;
                case Wait.EndOfFrame:
                    return phase == Engine.Phase.EndOfFrame;
            }
            if (phase != Engine.Phase.Update)
            {
                return false;
            }
            switch (m_wait)
            {
                case Wait.ScaledTime:
                    return Time.frameCount > m_frame && Time.s_time >= m_until;
                case Wait.Operation:
                    return ((AsyncOperation)m_waitFor).isDone;
                case Wait.OtherCoroutine:
                    return ((Coroutine)m_waitFor).m_done;
                default:
                    return Time.frameCount > m_frame;
            }
        }

        // Runs the routine up to its next wait (nested IEnumerators run in place).
        internal void Step()
        {
            while (!m_done)
            {
                IEnumerator top = m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (m_done)
                {
                    return;
                }
                if (!moved)
                {
                    m_stack.Pop();
                    if (m_stack.Count == 0)
                    {
                        Stop();
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                IEnumerator nested = current as IEnumerator;
                if (nested != null)
                {
                    m_stack.Push(nested);
                    continue;
                }
                SetWait(current);
                return;
            }
        }

        private void SetWait(object current)
        {
            m_frame = Time.frameCount;
            m_waitFor = current;
            if (current is WaitForSeconds)
            {
                m_wait = Wait.ScaledTime;
                m_until = Time.s_time + ((WaitForSeconds)current).m_seconds;
            }
            else if (current is WaitForFixedUpdate)
            {
                m_wait = Wait.FixedUpdate;
            }
            else if (current is WaitForEndOfFrame)
            {
                m_wait = Wait.EndOfFrame;
            }
            else if (current is AsyncOperation)
            {
                m_wait = Wait.Operation;
            }
            else if (current is Coroutine)
            {
                m_wait = Wait.OtherCoroutine;
            }
            else
            {
                m_wait = Wait.NextFrame;
            }
        }
    }
}
