/*
 * Steam WS friend manager. InitFriendList only forwards to the base, and no platform-specific
 * friend list fetch is added here.
 */
using System;

namespace Galnovo
{
    /// <summary>
    /// Friend manager SteamWS.
    /// </summary>
    public class FriendManagerSteamWS : FriendManager
    {
        public override void InitFriendList(BasePlayerHandle.PlayerId playerId, Action<bool> callback = null)
        {
            base.InitFriendList(playerId, callback);
        }
	}
};
