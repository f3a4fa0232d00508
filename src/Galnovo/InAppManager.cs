/*
 * Singleton that declares no members of its own beyond what Singleton<InAppManager> provides.
 */
namespace Galnovo
{
	public class InAppManager : Singleton<InAppManager>
	{
	}
}
