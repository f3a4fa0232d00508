// Stand-in for UnityEngine's RenderTexture: a texture a camera renders into (nothing renders here).
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
    }
}
