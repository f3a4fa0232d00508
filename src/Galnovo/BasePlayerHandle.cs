/*
 * Defines the abstract base for player handles. Each handle carries a PlayerId, compared by its
 * integer value, and a nickname, while subclasses supply the online id, enabling, init, privilege
 * checks and a per-frame update. The protected Update is reached from outside only through the
 * nested FriendProxy, which PlayerManager calls with the frame's delta time. The two enums are bit
 * masks, so several errors or privileges can be combined in one value.
 */
using System;

namespace Galnovo
{
public abstract class BasePlayerHandle
{
    public enum UserAccountErrorType
    {
        None = 0,                       /// オンライン利用制限を受けていない状態
        RequireSystemUpdate = 1 << 0,   /// システムのアップデートが必要
        RequirePatch = 1 << 1,          /// ゲームのパッチが必要
        AccountTypeFailure = 1 << 2,    /// アカウントを正しく解決できなかった
        AgeRestriction = 1 << 3,        /// 年齢制限を受けた
        UserNotFound = 1 << 4,          /// ユーザーを特定できなかった
        UserNotLoggedIn = 1 << 5,       /// ユーザーがPlayStation Networkにログインしていない
        ChatRestriction = 1 << 6,       /// チャットの利用制限 PS3特有
        UGCRestriction = 1 << 7,        /// 全ユーザー作成コンテンツ(VU,AU,UGC)の制限を受けた状態。PS3のみ
        /// <summary>
        /// Shares UGCRestriction's bit (1 &lt;&lt; 7), so a mask holding it cannot tell the two
        /// names apart.
        /// </summary>
        OnlinePlayRestricted = UGCRestriction,// Platform independant type.
        GenericFailure = 1 << 9         /// オンライン利用制限を受けた理由が不明
    }

    public enum UserPrivileges
    {
        None = 0,
        CanUseOnlineFeature = 1 << 0,
        HasOnlineMembership = 1 << 1,
        ChatRestriction = 1 << 2,
        UGCRestriction = 1 << 3,
    }

    public class PlayerId
    {
        public int Value { get; private set; }

        /// <summary>
        /// A value of 0 makes LocalPlayerHandle use an empty input-name prefix.
        /// </summary>
        public PlayerId(int value = 0)
        {
            Value = value;
        }

        /// <summary>
        /// == treats two null PlayerIds as equal and a null PlayerId as unequal to any
        /// non-null one.
        /// </summary>
        public static bool operator !=(PlayerId first, PlayerId second)
        {
            return !(first == second);
        }

        public static bool operator ==(PlayerId first, PlayerId second)
        {
            if (ReferenceEquals(first, second))
            {
                return true;
            }
            if (ReferenceEquals(first, null) || ReferenceEquals(second, null))
            {
                return false;
            }
            // Only Value is compared, so two distinct instances holding 3 are equal under == even
            // if their runtime types differ.
            return first.Value == second.Value;
        }

        public override bool Equals(object obj)
        {
            // Unlike ==, Equals also requires the same runtime type, so a derived PlayerId with
            // the same Value is not Equal.
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }
            return this == (obj as PlayerId);
        }

        public override int GetHashCode()
        {
            // Hashing Value alone keeps the hash consistent with == and Equals, so equal ids land
            // in the same hash bucket.
            return Value.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("[PlayerId: Value={0}]", Value);
        }
    }

    public PlayerId Ident { get; private set; }
    public string Nickname { get { return m_nickName; } }
    protected string m_nickName = "";

    public BasePlayerHandle(PlayerId ident)
    {
        Ident = ident;
    }

    public abstract string GetOnlineId();
    public abstract void SetEnabled(bool value, object owner);
    public abstract void Init();    // Initialize Player data. Requires UserPrivilege for online connection.
    public abstract void CheckUserPrivileges(Action<UserAccountErrorType> userPrivilegeCallback, UserPrivileges PrivilegesTocheck);

    protected abstract void Update(float deltaTime);

    public class FriendProxy
    {
        /// <summary>
        /// Being nested in BasePlayerHandle lets this call the protected Update without making it
        /// public.
        /// </summary>
        public static void Update(PlayerHandle player, float deltaTime)
        {
            player.Update(deltaTime);
        }
    }
}
}
