// Stand-in for Steamworks.NET's SteamAPICall_t: the handle of an asynchronous Steam call, answered through a CallResult.
namespace Steamworks
{
    public struct SteamAPICall_t
    {
        public ulong m_SteamAPICall;

        public SteamAPICall_t(ulong value)
        {
            m_SteamAPICall = value;
        }
    }
}
