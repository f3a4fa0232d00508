using System;
using System.Collections.Generic;

namespace Galnovo.Relays
{
    /// <summary>
    /// Listener lists shared by every Relay. A listener removed during a dispatch is blanked and
    /// the lists are compacted when the outermost dispatch ends, so a listener may remove itself
    /// or others safely. A listener added during a dispatch is called from the next one on.
    /// </summary>
    public abstract class RelayBase<TDelegate> where TDelegate : Delegate
    {
        private List<TDelegate> m_listeners;
        private List<TDelegate> m_onceListeners;
        private FLAGS m_flags;
        private int m_dispatchDepth = 0;
        private bool m_hasBlankSlots = false;

        protected RelayBase(int listenerCapacity, int onceListenerCapacity, FLAGS flags)
        {
            m_listeners = new List<TDelegate>(listenerCapacity);
            m_onceListeners = new List<TDelegate>(onceListenerCapacity);
            m_flags = flags;
        }

        public void RegisterListener(TDelegate listener, bool register)
        {
            RegisterListener(listener, register, false);
        }

        /// <summary>
        /// A listener already registered is not added again unless allowDuplicate is set.
        /// Unregistering removes one registration.
        /// </summary>
        public void RegisterListener(TDelegate listener, bool register, bool allowDuplicate)
        {
            if (register)
            {
                Add(m_listeners, listener, allowDuplicate);
            }
            else
            {
                Remove(m_listeners, listener);
            }
        }

        public void AddListener(TDelegate listener)
        {
            RegisterListener(listener, true, false);
        }

        public void RemoveListener(TDelegate listener)
        {
            RegisterListener(listener, false, false);
        }

        /// <summary>
        /// The listener is called by the next dispatch only, then dropped.
        /// </summary>
        public void AddOnce(TDelegate listener, bool allowDuplicate = false)
        {
            Add(m_onceListeners, listener, allowDuplicate);
        }

        public void RemoveOnce(TDelegate listener)
        {
            Remove(m_onceListeners, listener);
        }

        public void RemoveAll(bool listeners = true, bool onceListeners = true)
        {
            if (listeners)
            {
                Clear(m_listeners);
            }
            if (onceListeners)
            {
                Clear(m_onceListeners);
            }
        }

        /// <summary>
        /// Adds this relay's listeners to the target, and its one-shot listeners too when
        /// withOnceListeners is set.
        /// </summary>
        public void CopyTo(RelayBase<TDelegate> target, bool withOnceListeners = false)
        {
            foreach (var listener in m_listeners)
            {
                if (listener != null)
                {
                    target.Add(target.m_listeners, listener, false);
                }
            }
            if (withOnceListeners)
            {
                foreach (var listener in m_onceListeners)
                {
                    if (listener != null)
                    {
                        target.Add(target.m_onceListeners, listener, false);
                    }
                }
            }
        }

        protected void Raise(Action<TDelegate> call)
        {
            if ((m_flags & FLAGS.FORCE_SYNCHRONOUS) == 0 && !ThreadManager.IsInMainThread)
            {
                Singleton<ThreadManager>.Instance.Dispatcher.Dispatch(() => Raise(call));
                return;
            }

            ++m_dispatchDepth;
            try
            {
                // Counts are taken first, so listeners added by a callback wait for the next dispatch.
                int count = m_listeners.Count;
                for (int i = 0; i < count; ++i)
                {
                    TDelegate listener = m_listeners[i];
                    if (listener != null)
                    {
                        call(listener);
                    }
                }

                count = m_onceListeners.Count;
                for (int i = 0; i < count; ++i)
                {
                    TDelegate listener = m_onceListeners[i];
                    if (listener != null)
                    {
                        // Dropped before the call, so a RemoveOnce from inside the call finds nothing.
                        m_onceListeners[i] = null;
                        m_hasBlankSlots = true;
                        call(listener);
                    }
                }
            }
            finally
            {
                if (--m_dispatchDepth == 0 && m_hasBlankSlots)
                {
                    m_listeners.RemoveAll(IsBlank);
                    m_onceListeners.RemoveAll(IsBlank);
                    m_hasBlankSlots = false;
                }
            }
        }

        private static bool IsBlank(TDelegate listener)
        {
            return listener == null;
        }

        private void Add(List<TDelegate> list, TDelegate listener, bool allowDuplicate)
        {
            if (listener != null && (allowDuplicate || !list.Contains(listener)))
            {
                list.Add(listener);
            }
        }

        private void Remove(List<TDelegate> list, TDelegate listener)
        {
            int index = listener != null ? list.IndexOf(listener) : -1;
            if (index < 0)
            {
                return;
            }
            if (m_dispatchDepth > 0)
            {
                list[index] = null;
                m_hasBlankSlots = true;
            }
            else
            {
                list.RemoveAt(index);
            }
        }

        private void Clear(List<TDelegate> list)
        {
            if (m_dispatchDepth > 0)
            {
                for (int i = 0; i < list.Count; ++i)
                {
                    list[i] = null;
                }
                m_hasBlankSlots = true;
            }
            else
            {
                list.Clear();
            }
        }
    }
}
