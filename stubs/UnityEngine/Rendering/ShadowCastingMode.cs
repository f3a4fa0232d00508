// Stand-in for UnityEngine.Rendering's ShadowCastingMode: whether a renderer casts shadows.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On,
    }
}
