/*
 * Passes two arguments to each listener on Dispatch. No constructor takes flags, so a dispatch
 * made off the main thread always waits for the main thread.
 */
using System;

namespace Galnovo.Relays
{
    public class Relay<T1, T2> : RelayBase<Action<T1, T2>>, IRelayLink<T1, T2>
    {
        public Relay() : base(0, 0, FLAGS.NONE)
        {
        }

        public Relay(int listenerCapacity) : base(listenerCapacity, 0, FLAGS.NONE)
        {
        }

        public Relay(int listenerCapacity, int onceListenerCapacity) : base(listenerCapacity, onceListenerCapacity, FLAGS.NONE)
        {
        }

        public void Dispatch(T1 arg1, T2 arg2)
        {
            Raise(listener => listener(arg1, arg2));
        }
    }
}
