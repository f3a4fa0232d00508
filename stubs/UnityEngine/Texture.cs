// Stand-in for UnityEngine's Texture: an image asset (none ship here).
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width;
        public int height;
        public float mipMapBias;
    }
}
