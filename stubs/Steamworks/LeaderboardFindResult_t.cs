// Stand-in for Steamworks.NET's LeaderboardFindResult_t: the answer to SteamUserStats.FindOrCreateLeaderboard.
namespace Steamworks
{
    public struct LeaderboardFindResult_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public byte m_bLeaderboardFound;
    }
}
