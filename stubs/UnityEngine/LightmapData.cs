// Stand-in for UnityEngine's LightmapData: one baked lightmap of the scene.
namespace UnityEngine
{
    public class LightmapData
    {
    }
}
