// Stand-in for UnityEngine's MeshRenderer: the renderer of its MeshFilter's mesh (nothing is drawn).
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
