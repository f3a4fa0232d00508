// Stand-in for UnityEngine's Cursor: whether the mouse cursor is shown.
namespace UnityEngine
{
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
