// Stand-in for Steamworks.NET's SteamLeaderboardEntries_t: the handle of a set of downloaded leaderboard entries.
namespace Steamworks
{
    public struct SteamLeaderboardEntries_t
    {
        public ulong m_SteamLeaderboardEntries;

        public SteamLeaderboardEntries_t(ulong value)
        {
            m_SteamLeaderboardEntries = value;
        }
    }
}
