using System;

namespace Galnovo.Relays
{
    /// <summary>
    /// How a relay holds its listeners. Relays keep plain delegate references, so a listener
    /// stays alive as long as it is registered (STRONG).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RelayListenerAttribute : Attribute
    {
        public enum Option
        {
            STRONG,
        }
    }
}
