// Stand-in for UnityEngine.Rendering's BlendMode: the blend factors a material passes to its shader.
namespace UnityEngine.Rendering
{
    public enum BlendMode
    {
        Zero = 0,
        One = 1,
        SrcAlpha = 5,
        DstAlpha = 7,
        OneMinusSrcAlpha = 10,
    }
}
