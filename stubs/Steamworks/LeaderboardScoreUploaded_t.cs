// Stand-in for Steamworks.NET's LeaderboardScoreUploaded_t: the answer to SteamUserStats.UploadLeaderboardScore.
namespace Steamworks
{
    public struct LeaderboardScoreUploaded_t
    {
        public byte m_bSuccess;
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public int m_nScore;
        public byte m_bScoreChanged;
        public int m_nGlobalRankNew;
    }
}
