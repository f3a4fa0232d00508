// Stand-in for UnityEngine's CanvasRenderer: nothing is drawn, so the alpha a UI graphic would be drawn with is dropped.
namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        public void SetAlpha(float alpha)
        {
        }
    }
}
