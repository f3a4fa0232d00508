// Stand-in for Steamworks.NET's LeaderboardEntry_t: one downloaded leaderboard entry.
namespace Steamworks
{
    public struct LeaderboardEntry_t
    {
        public CSteamID m_steamIDUser;
        public int m_nGlobalRank;
        public int m_nScore;
    }
}
