// Stand-in for Steamworks.NET's LeaderboardScoresDownloaded_t: the answer to SteamUserStats.DownloadLeaderboardEntries.
namespace Steamworks
{
    public struct LeaderboardScoresDownloaded_t
    {
        public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
        public int m_cEntryCount;
    }
}
