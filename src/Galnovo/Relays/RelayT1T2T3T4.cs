/*
 * Passes four arguments to each listener; its only constructor makes each relay choose its
 * dispatch flags.
 */
using System;

namespace Galnovo.Relays
{
    public class Relay<T1, T2, T3, T4> : RelayBase<Action<T1, T2, T3, T4>>
    {
        public Relay(FLAGS flags) : base(0, 0, flags)
        {
        }

        public void Dispatch(T1 arg1, T2 arg2, T3 arg3, T4 arg4)
        {
            Raise(listener => listener(arg1, arg2, arg3, arg4));
        }
    }
}
