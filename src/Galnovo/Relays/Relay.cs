using System;

namespace Galnovo.Relays
{
    /// <summary>
    /// Calls its listeners, with no argument, on Dispatch.
    /// </summary>
    public class Relay : RelayBase<Action>, IRelayLink
    {
        /// <summary>
        /// Flag names spelt as Relay.Flags.X.
        /// </summary>
        public static class Flags
        {
            public const FLAGS ForceSynchronous = FLAGS.FORCE_SYNCHRONOUS;
        }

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

        public void Dispatch()
        {
            Raise(listener => listener());
        }
    }
}
