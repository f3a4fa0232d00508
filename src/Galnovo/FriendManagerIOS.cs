namespace Galnovo
{
    /// <summary>
    /// Friend manager IOS.
    /// </summary>
    public class FriendManagerIOS : FriendManager
    {
    }
};
