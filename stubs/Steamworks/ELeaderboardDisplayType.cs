// Stand-in for Steamworks.NET's ELeaderboardDisplayType: how Steam shows a leaderboard's scores.
namespace Steamworks
{
    public enum ELeaderboardDisplayType
    {
        k_ELeaderboardDisplayTypeTimeMilliSeconds = 3,
    }
}
