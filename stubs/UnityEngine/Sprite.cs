// Stand-in for UnityEngine's Sprite: an area of a texture and its pivot (no sprite assets ship here).
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Vector2 pivot;
    }
}
