/*
 * Passes one argument to each listener on Dispatch. The lambda captures arg, so a dispatch
 * deferred to the main thread still delivers the value given at the call.
 */
using System;

namespace Galnovo.Relays
{
    public class Relay<T> : RelayBase<Action<T>>, IRelayLink<T>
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

        public Relay(FLAGS flags) : base(0, 0, flags)
        {
        }

        public void Dispatch(T arg)
        {
            Raise(listener => listener(arg));
        }
    }
}
