// Stand-in for Steamworks.NET's CallResult<T>: the answer of type T to one asynchronous call, run by SteamAPI.RunCallbacks.
using System.Collections.Generic;

namespace Steamworks
{
    public sealed class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        private static readonly Dictionary<ulong, CallResult<T>> s_waiting = new Dictionary<ulong, CallResult<T>>();

        private APIDispatchDelegate m_func;

        public static CallResult<T> Create()
        {
            return new CallResult<T>();
        }

        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func)
        {
            m_func = func;
            // An earlier call stays registered here; Steamworks.NET's Set drops it.
            s_waiting[hAPICall.m_SteamAPICall] = this;
        }

        internal static void Dispatch(SteamAPICall_t hAPICall, T param)
        {
            CallResult<T> callResult;
            if (s_waiting.Remove(hAPICall.m_SteamAPICall, out callResult))
                callResult.m_func(param, false);
        }
    }
}
