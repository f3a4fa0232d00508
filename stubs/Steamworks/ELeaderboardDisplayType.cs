// Stand-in for Steamworks.NET's ELeaderboardDisplayType: how Steam shows a leaderboard's scores.
namespace Steamworks
{
    public enum ELeaderboardDisplayType
    {
        k_ELeaderboardDisplayTypeNone = 0,
        k_ELeaderboardDisplayTypeNumeric = 1,
        k_ELeaderboardDisplayTypeTimeSeconds = 2,
        k_ELeaderboardDisplayTypeTimeMilliSeconds = 3,
    }
}
