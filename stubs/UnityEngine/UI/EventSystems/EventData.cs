// Stand-in for Unity's UnityEngine.EventSystems.BaseEventData and PointerEventData: what the host passes to the pointer handlers.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        // Screen position of the pointer now, where it went down, and its move since the last event (pixels).
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
    }
}
