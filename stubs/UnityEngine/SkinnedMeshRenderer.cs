// Stand-in for UnityEngine's SkinnedMeshRenderer: the renderer of a skinned mesh (nothing is drawn).
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
    }
}
