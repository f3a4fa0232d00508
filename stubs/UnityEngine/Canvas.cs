// Stand-in for UnityEngine's Canvas: keeps its render settings; nothing is drawn.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }

        public float planeDistance { get; set; } = 100f;

        public Camera worldCamera { get; set; }

        public int sortingOrder { get; set; }
    }
}
