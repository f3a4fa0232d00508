// Stand-in for Steamworks.NET's SteamFriends: the desktop user goes by their login name and has no friends.
using System;

namespace Steamworks
{
    public static class SteamFriends
    {
        public static string GetPersonaName()
        {
            return Environment.UserName;
        }

        public static int GetFriendCount(EFriendFlags friendFlags)
        {
            return 0;
        }

        public static CSteamID GetFriendByIndex(int friendIndex, EFriendFlags friendFlags)
        {
            return new CSteamID(0);
        }

        public static string GetFriendPersonaName(CSteamID friendId)
        {
            if (friendId.m_SteamID == SteamUser.GetSteamID().m_SteamID)
                return GetPersonaName();
            return "";
        }
    }
}
