using Sony.NP.Friends;
using UnityEngine;

namespace Galnovo
{
    /// <summary>
    /// Friend manager PS4.
    /// </summary>
    public class FriendManagerPS4 : FriendManager
    {
    }
};
