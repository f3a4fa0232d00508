// Stand-in for Steamworks.NET's EFriendFlags: which relationships a friend query lists.
using System;

namespace Steamworks
{
    [Flags]
    public enum EFriendFlags
    {
        k_EFriendFlagImmediate = 0x04,
    }
}
