// Stand-in for the Unity engine's UnityEngine.RectTransform, not the engine: a UI transform whose rect is worked out
// from its anchors, sizeDelta and pivot within the parent's rect (a root with a Canvas fills the screen).
using System;

namespace UnityEngine
{
    public partial class RectTransform : Transform
    {
        [NonSerialized] Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [NonSerialized] Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [NonSerialized] Vector2 m_AnchoredPosition = Vector2.zero;
        [NonSerialized] Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [NonSerialized] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        internal override void CopyLocalFrom(Transform other)
        {
            base.CopyLocalFrom(other);
            if (other is RectTransform r)
            {
                m_AnchorMin = r.m_AnchorMin;
                m_AnchorMax = r.m_AnchorMax;
                m_AnchoredPosition = r.m_AnchoredPosition;
                m_SizeDelta = r.m_SizeDelta;
                m_Pivot = r.m_Pivot;
            }
        }

        public Vector2 anchorMin { get => m_AnchorMin; set => m_AnchorMin = value; }

        public Vector2 anchorMax { get => m_AnchorMax; set => m_AnchorMax = value; }

        /// <summary>
        /// Unity moves localPosition along with anchoredPosition; here the two are stored apart, so
        /// localPosition x and y don't follow it.
        /// </summary>
        public Vector2 anchoredPosition { get => m_AnchoredPosition; set => m_AnchoredPosition = value; }

        public Vector3 anchoredPosition3D
        {
            get => new Vector3(m_AnchoredPosition.x, m_AnchoredPosition.y, localPosition.z);
            set
            {
                m_AnchoredPosition = new Vector2(value.x, value.y);
                Vector3 p = localPosition;
                localPosition = new Vector3(p.x, p.y, value.z);
            }
        }

        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }

        public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }

        public Vector2 offsetMin
        {
            get => new Vector2(m_AnchoredPosition.x - m_SizeDelta.x * m_Pivot.x, m_AnchoredPosition.y - m_SizeDelta.y * m_Pivot.y);
            set
            {
                Vector2 change = value - offsetMin;
                m_SizeDelta -= change;
                m_AnchoredPosition += new Vector2(change.x * (1f - m_Pivot.x), change.y * (1f - m_Pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get => new Vector2(m_AnchoredPosition.x + m_SizeDelta.x * (1f - m_Pivot.x), m_AnchoredPosition.y + m_SizeDelta.y * (1f - m_Pivot.y));
            set
            {
                Vector2 change = value - offsetMax;
                m_SizeDelta += change;
                m_AnchoredPosition += new Vector2(change.x * m_Pivot.x, change.y * m_Pivot.y);
            }
        }

        public Rect rect
        {
            get
            {
                // A root with a Canvas only reports the screen size here and keeps its own
                // sizeDelta; in Unity the Canvas drives that sizeDelta to the screen size.
                Vector2 size;
                if (m_Parent is RectTransform parentRect)
                {
                    Vector2 p = parentRect.rect.size;
                    size = new Vector2(p.x * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x,
                                       p.y * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y);
                }
                else if (m_GameObject != null && m_GameObject.GetComponent(typeof(Canvas)) != null)
                    size = new Vector2(Screen.width, Screen.height);
                else
                    size = m_SizeDelta;
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }
    }
}
