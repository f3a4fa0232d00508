// Stand-in for UnityEngine.UI's MaskableGraphic: a Graphic that a mask could clip; nothing is drawn.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
