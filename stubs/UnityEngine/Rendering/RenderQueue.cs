// Stand-in for UnityEngine.Rendering's RenderQueue: the draw order of the usual material kinds.
namespace UnityEngine.Rendering
{
    public enum RenderQueue
    {
        Geometry = 2000,
        AlphaTest = 2450,
        Transparent = 3000,
    }
}
