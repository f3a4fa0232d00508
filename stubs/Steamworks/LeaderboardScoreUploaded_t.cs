// Stand-in for Steamworks.NET's LeaderboardScoreUploaded_t: the answer to SteamUserStats.UploadLeaderboardScore.
namespace Steamworks
{
    public struct LeaderboardScoreUploaded_t
    {
        public byte m_bSuccess;
    }
}
