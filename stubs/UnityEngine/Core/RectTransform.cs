// Stand-in for UnityEngine.RectTransform (Unity is the host and is not rebuilt).
namespace UnityEngine
{
    // The rect comes from the parent's rect, the anchors, sizeDelta and the pivot, as in Unity: the anchors mark a
    // rect inside the parent's; size = that rect's size + sizeDelta; anchoredPosition is the pivot's offset from
    // the anchors' reference point (the anchor rect's point at the pivot); localPosition follows from it.
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f), m_Pivot = new Vector2(0.5f, 0.5f);
        Vector2 m_AnchoredPosition, m_SizeDelta = new Vector2(100f, 100f);

        internal RectTransform()
        {
        }

        /// <summary>
        /// Unlike Unity, changing the anchors, pivot, sizeDelta or anchoredPosition here sends no
        /// OnRectTransformDimensionsChange message to components and triggers no layout rebuild.
        /// </summary>
        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { m_AnchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { m_AnchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        public Vector2 anchoredPosition
        {
            get { return m_AnchoredPosition; }
            set { m_AnchoredPosition = value; }
        }

        public Vector2 offsetMin
        {
            get { return m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
            set
            {
                Vector2 d = value - offsetMin;
                m_SizeDelta -= d;
                m_AnchoredPosition += Vector2.Scale(d, Vector2.one - m_Pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return m_AnchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set
            {
                Vector2 d = value - offsetMax;
                m_SizeDelta += d;
                m_AnchoredPosition += Vector2.Scale(d, m_Pivot);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 p = ParentSize();
                float w = p.x * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x, h = p.y * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y;
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }

        Vector2 ParentSize() => m_Parent is RectTransform p ? p.rect.size : Vector2.zero;

        Vector2 AnchorReference()
        {
            if (!(m_Parent is RectTransform p))
            {
                return Vector2.zero;
            }
            Rect r = p.rect;
            return new Vector2(r.x + r.width * (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x),
                r.y + r.height * (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y));
        }

        internal override Vector3 GetLocalPosition()
        {
            Vector2 a = AnchorReference() + m_AnchoredPosition;
            return new Vector3(a.x, a.y, m_LocalPosition.z);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            m_AnchoredPosition = new Vector2(value.x, value.y) - AnchorReference();
            m_LocalPosition.z = value.z;
        }

        internal override void CopyFrom(Transform src)
        {
            base.CopyFrom(src);
            RectTransform r = (RectTransform)src;
            m_AnchorMin = r.m_AnchorMin;
            m_AnchorMax = r.m_AnchorMax;
            m_Pivot = r.m_Pivot;
            m_AnchoredPosition = r.m_AnchoredPosition;
            m_SizeDelta = r.m_SizeDelta;
        }

        // Keeps the anchors and anchoredPosition; sizeDelta is what makes the rect that size.
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 p = ParentSize();
            if (axis == Axis.Horizontal)
            {
                m_SizeDelta.x = size - p.x * (m_AnchorMax.x - m_AnchorMin.x);
            }
            else
            {
                m_SizeDelta.y = size - p.y * (m_AnchorMax.y - m_AnchorMin.y);
            }
        }
    }
}
