// Stand-in for Steamworks.NET's SteamAPI: no Steam client; results are queued and handed out by RunCallbacks.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        private static readonly Queue<Action> s_pending = new Queue<Action>();
        private static ulong s_lastCall;

        public static bool Init()
        {
            // Always true here; Steamworks.NET returns false when no Steam client is running.
            return true;
        }

        public static void RunCallbacks()
        {
            int count = s_pending.Count;
            for (int i = 0; i < count; ++i)
                s_pending.Dequeue()();
        }

        public static void Shutdown()
        {
            s_pending.Clear();
        }

        internal static void Post<T>(T param)
        {
            s_pending.Enqueue(() => Callback<T>.Dispatch(param));
        }

        internal static SteamAPICall_t PostCallResult<T>(T param)
        {
            SteamAPICall_t call = new SteamAPICall_t(++s_lastCall);
            s_pending.Enqueue(() => CallResult<T>.Dispatch(call, param));
            return call;
        }
    }
}
