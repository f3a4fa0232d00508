/*
 * Android friend manager that adds no members to its FriendManager base.
 */
namespace Galnovo
{
	public class FriendManagerAndroid : FriendManager
	{
	}
}
