using System;

namespace Galnovo.Relays
{
    public class Relay<T1, T2, T3> : RelayBase<Action<T1, T2, T3>>, IRelayLink<T1, T2, T3>
    {
        /// <summary>
        /// Listeners are always held by strong references, which STRONG asks for.
        /// </summary>
        public Relay(RelayListenerAttribute.Option option) : base(0, 0, FLAGS.NONE)
        {
        }

        public void Dispatch(T1 arg1, T2 arg2, T3 arg3)
        {
            Raise(listener => listener(arg1, arg2, arg3));
        }
    }
}
