using System;
using Steamworks;

namespace Galnovo
{
    /// <summary>
    /// A player on the desktop (Steam) platform: the online id is the Steam user's id, and every
    /// online privilege is granted.
    /// </summary>
    public class PlayerHandle : BasePlayerHandle
    {
        public PlayerHandle(PlayerId ident) : base(ident)
        {
        }

        public void SetNickName(string nickName)
        {
            m_nickName = nickName ?? "";
        }

        /// <summary>
        /// Stable across runs, since saves are named after it.
        /// </summary>
        public override string GetOnlineId()
        {
            return SteamUser.GetSteamID().ToString();
        }

        /// <summary>
        /// A player with no nickname yet takes the Steam persona name.
        /// </summary>
        public override void Init()
        {
            if (string.IsNullOrEmpty(m_nickName))
            {
                SetNickName(SteamFriends.GetPersonaName());
            }
        }

        public override void CheckUserPrivileges(Action<UserAccountErrorType> userPrivilegeCallback, UserPrivileges PrivilegesTocheck)
        {
            userPrivilegeCallback?.Invoke(UserAccountErrorType.None);
        }

        public override void SetEnabled(bool value, object owner)
        {
        }

        protected override void Update(float deltaTime)
        {
        }
    }
}
