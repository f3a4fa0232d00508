// Stand-in for Steamworks.NET's SteamLeaderboard_t: the handle of a leaderboard.
namespace Steamworks
{
    public struct SteamLeaderboard_t
    {
        public ulong m_SteamLeaderboard;

        public SteamLeaderboard_t(ulong value)
        {
            m_SteamLeaderboard = value;
        }
    }
}
