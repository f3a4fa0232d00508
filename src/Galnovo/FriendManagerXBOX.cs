/*
 * Adds and overrides nothing, so it behaves exactly as FriendManager.
 */
namespace Galnovo
{
    public class FriendManagerXBOX : FriendManager
    {
    }
}
