// Stand-in for Steamworks.NET's ELeaderboardSortMethod: whether a lower or a higher score ranks first.
namespace Steamworks
{
    public enum ELeaderboardSortMethod
    {
        k_ELeaderboardSortMethodAscending = 1,
        k_ELeaderboardSortMethodDescending = 2,
    }
}
