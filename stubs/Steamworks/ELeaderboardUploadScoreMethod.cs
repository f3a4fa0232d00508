// Stand-in for Steamworks.NET's ELeaderboardUploadScoreMethod: whether an upload keeps the user's best score or replaces it.
namespace Steamworks
{
    public enum ELeaderboardUploadScoreMethod
    {
        k_ELeaderboardUploadScoreMethodKeepBest = 1,
        k_ELeaderboardUploadScoreMethodForceUpdate = 2,
    }
}
