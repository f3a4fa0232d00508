// Stand-in for UnityEngine.Assertions.Assert: src imports the namespace (MenuHDMultiplayerRoom) but calls none of its members.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
