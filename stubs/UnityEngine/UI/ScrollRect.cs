// Stand-in for Unity's UnityEngine.UI.ScrollRect: positions its content; no dragging or inertia.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }

        // 1 shows the top of the content (anchored to the top of this view), 0 its bottom: the content
        // moves up by the part of its height that does not fit the view.
        public float verticalNormalizedPosition
        {
            get
            {
                float hidden = HiddenHeight();
                return hidden <= 0f ? 1f : 1f - m_Content.anchoredPosition.y / hidden;
            }
            set
            {
                Vector2 position = m_Content.anchoredPosition;
                m_Content.anchoredPosition = new Vector2(position.x, (1f - value) * HiddenHeight());
            }
        }

        float HiddenHeight()
        {
            return System.Math.Max(0f, m_Content.rect.height - ((RectTransform)transform).rect.height);
        }
    }
}
