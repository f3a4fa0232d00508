/*
 * Fills the shared friend list from the Steam client. InitFriendList forwards to the base, which
 * clears m_friendInfosList and then calls PlatformUpdateFriendList with its completion handler.
 */
using Steamworks;
using System;

namespace Galnovo
{
    /// <summary>
    /// Friend manager Steam.
    /// </summary>
    public class FriendManagerSteam : FriendManager
    {
        public override void InitFriendList(BasePlayerHandle.PlayerId playerId, Action<bool> callback = null)
        {
            base.InitFriendList(playerId, callback);
        }

        protected override void PlatformUpdateFriendList(Action<bool> callback)
        {
            // Only immediate friends are counted. GetFriendByIndex must use the same flag so that
            // each index maps to an entry of that same filtered list.
            var friendCount = SteamFriends.GetFriendCount(EFriendFlags.k_EFriendFlagImmediate);
            for (int i = 0; i < friendCount; ++i)
            {
                CSteamID steamIdFriend = SteamFriends.GetFriendByIndex(i, EFriendFlags.k_EFriendFlagImmediate);
                FriendInfo info = new FriendInfo();
                info.Id = steamIdFriend.ToString();
                info.NickName = SteamFriends.GetFriendPersonaName(steamIdFriend);
                m_friendInfosList.Add(info);
            }
            // The loop makes no asynchronous call, so the base's completion handler runs before
            // this method returns, and always with true.
            callback(true);
        }
    }
};
