using Galnovo;
using System;

namespace Galnovo
{
    /// <summary>
    /// Friend manager PC.
    /// </summary>
    public class FriendManagerPC : FriendManager
    {
        /// <summary>
        /// Gets the friend info.
        /// </summary>
        /// <returns>The friend info.</returns>
        /// <param name="id">Identifier.</param>
        public FriendInfo? GetFriendInfo(string id)
        {
            // Nullable return, so "not found" (null) is kept separate from a default FriendInfo.
            foreach (var friendInfo in m_friendInfosList)
            {
                if (friendInfo.Id == id)
                {
                    return friendInfo;
                }
            }

            return null;
        }

        /// <summary>
        /// No PlatformUpdateFriendList override, so updates log an error and report failure.
        /// </summary>
        public override void InitFriendList(BasePlayerHandle.PlayerId playerId, Action<bool> callback = null)
        {
            base.InitFriendList(playerId, callback);
        }
    }
};
