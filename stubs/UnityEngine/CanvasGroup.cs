// Stand-in for UnityEngine's CanvasGroup: a switch over the look of a group of UI elements; nothing is drawn.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
    }
}
