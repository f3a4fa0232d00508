using System;

namespace Galnovo.Relays
{
    /// <summary>
    /// Relay options. By default a dispatch made off the main thread is handed to
    /// ThreadManager's dispatcher and runs on the main thread; FORCE_SYNCHRONOUS calls the
    /// listeners at once on the calling thread.
    /// </summary>
    [Flags]
    public enum FLAGS
    {
        NONE = 0,
        FORCE_SYNCHRONOUS = 1 << 0,
    }
}
