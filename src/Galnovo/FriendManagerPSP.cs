/*
 * PSP friend manager. Its InitFriendList override only forwards to the base, and it adds no
 * platform-specific friend list fetch of its own.
 */
using System;

namespace Galnovo
{
    /// <summary>
    /// Friend manager PSP.
    /// </summary>
    public class FriendManagerPSP : FriendManager
    {
        public override void InitFriendList(BasePlayerHandle.PlayerId playerId, Action<bool> callback = null)
        {
            base.InitFriendList(playerId, callback);
        }
    }
};
