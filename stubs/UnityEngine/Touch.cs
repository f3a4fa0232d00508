// Stand-in for UnityEngine's Touch: one finger on a touch screen; none exists here.
namespace UnityEngine
{
    public struct Touch
    {
        public Vector2 position { get; set; }
    }
}
