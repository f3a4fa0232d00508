// Stand-in for Steamworks.NET's UserStatsReceived_t: the answer to SteamUserStats.RequestCurrentStats.
namespace Steamworks
{
    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }
}
