// Stand-in for Steamworks.NET's CGameID: the 64-bit game id built from an app id.
namespace Steamworks
{
    public struct CGameID
    {
        public ulong m_GameID;

        public CGameID(AppId_t appId)
        {
            m_GameID = appId.m_AppId & 0xFFFFFFul;
        }

        public static explicit operator ulong(CGameID gameId)
        {
            return gameId.m_GameID;
        }
    }
}
