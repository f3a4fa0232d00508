// Stand-in for UnityEngine's CanvasRenderer: keeps the alpha a UI graphic would be drawn with.
namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        private float m_alpha = 1f;

        public float GetAlpha()
        {
            return m_alpha;
        }

        public void SetAlpha(float alpha)
        {
            m_alpha = alpha;
        }
    }
}
