// Stand-in for Unity's UnityEngine.UI.Scrollbar (left-to-right): keeps value and handle size; a drag moves the value.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Scrollbar : Selectable, IDragHandler
    {
        [SerializeField] private float m_Value;
        [SerializeField] private float m_Size = 0.2f;

        // Both clamped to 0..1 as in Unity.
        public float value { get { return m_Value; } set { m_Value = System.Math.Clamp(value, 0f, 1f); } }

        public float size { get { return m_Size; } set { m_Size = System.Math.Clamp(value, 0f, 1f); } }

        // The handle follows the pointer: a horizontal move over the free track length (the bar's width
        // less the handle) runs the value from 0 to 1; a bar of no width takes any move to an end.
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            float track = ((RectTransform)transform).rect.width * (1f - m_Size);
            value = m_Value + eventData.delta.x / System.Math.Max(track, 1f);
        }
    }
}
