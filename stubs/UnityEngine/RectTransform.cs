// Stand-in for UnityEngine's RectTransform: a Transform with a size, anchored in its parent's rect (centre anchors, centre pivot).
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        private Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_pivot = new Vector2(0.5f, 0.5f);
        private Vector2 m_anchoredPosition;
        private Vector2 m_sizeDelta = new Vector2(100f, 100f);

        public Vector2 sizeDelta
        {
            get { return m_sizeDelta; }
            set { m_sizeDelta = value; }
        }

        // The lower-left corner relative to the anchors, moved by setting it: the size changes, the upper corner stays.
        public Vector2 offsetMin
        {
            get { return new Vector2(m_anchoredPosition.x - m_sizeDelta.x * m_pivot.x, m_anchoredPosition.y - m_sizeDelta.y * m_pivot.y); }
            set
            {
                Vector2 offset = value - offsetMin;
                m_sizeDelta -= offset;
                m_anchoredPosition += new Vector2(offset.x * (1f - m_pivot.x), offset.y * (1f - m_pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get { return new Vector2(m_anchoredPosition.x + m_sizeDelta.x * (1f - m_pivot.x), m_anchoredPosition.y + m_sizeDelta.y * (1f - m_pivot.y)); }
            set
            {
                Vector2 offset = value - offsetMax;
                m_sizeDelta += offset;
                m_anchoredPosition += new Vector2(offset.x * m_pivot.x, offset.y * m_pivot.y);
            }
        }

        // The rect in local space: sizeDelta plus the part of the parent's rect between the anchors, around the pivot.
        public Rect rect
        {
            get
            {
                RectTransform parentRect = parent as RectTransform;
                Rect parentArea = parentRect != null ? parentRect.rect : new Rect(0f, 0f, 0f, 0f);
                float width = m_sizeDelta.x + parentArea.width * (m_anchorMax.x - m_anchorMin.x);
                float height = m_sizeDelta.y + parentArea.height * (m_anchorMax.y - m_anchorMin.y);
                return new Rect(-m_pivot.x * width, -m_pivot.y * height, width, height);
            }
        }
    }
}
