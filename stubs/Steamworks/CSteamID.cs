// Stand-in for Steamworks.NET's CSteamID: a 64-bit Steam user id.
namespace Steamworks
{
    public struct CSteamID
    {
        public ulong m_SteamID;

        public CSteamID(ulong steamId)
        {
            m_SteamID = steamId;
        }

        public override string ToString()
        {
            return m_SteamID.ToString();
        }
    }
}
