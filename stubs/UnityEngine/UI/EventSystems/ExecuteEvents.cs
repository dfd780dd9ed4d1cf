// Stand-in for Unity's UnityEngine.EventSystems.ExecuteEvents: sends a pointer event to the handlers on an object or up its parent chain.
//
// The host delivers a tap as Unity's EventSystem does:
//   var data = new PointerEventData { position = p, pressPosition = p };
//   GameObject pressed = ExecuteEvents.ExecuteHierarchy(hit, data, ExecuteEvents.pointerDownHandler);
//   ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerUpHandler);   // when pressed != null
//   GameObject clicked = ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit);
//   ExecuteEvents.Execute(clicked, data, ExecuteEvents.pointerClickHandler); // Button.onClick runs here
// and a drag as ExecuteHierarchy(hit, data with delta set, ExecuteEvents.dragHandler) once per move.
// Only components that are enabled on an active object receive events; an exception in a handler is
// logged and the other handlers still run, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, e) => h.OnPointerDown((PointerEventData)e);
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, e) => h.OnPointerUp((PointerEventData)e);
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, e) => h.OnPointerClick((PointerEventData)e);
        public static EventFunction<IDragHandler> dragHandler { get; } = (h, e) => h.OnDrag((PointerEventData)e);

        // Calls functor on every handler T of target; true when there was at least one.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<T> handlers = GetHandlers<T>(target);
            foreach (T handler in handlers)
            {
                try { functor(handler, eventData); }
                catch (Exception e) { Debug.LogError(e.ToString()); }
            }
            return handlers.Count > 0;
        }

        // Executes on root or the nearest parent that has a handler T; returns that object, or null.
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
            {
                if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
            }
            return null;
        }

        // The object ExecuteHierarchy would send T to, without sending it.
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
            {
                if (GetHandlers<T>(t.gameObject).Count > 0) return t.gameObject;
            }
            return null;
        }

        static List<T> GetHandlers<T>(GameObject go) where T : IEventSystemHandler
        {
            var handlers = new List<T>();
            if (go == null || !go.activeInHierarchy) return handlers;
            foreach (T handler in go.GetComponents<T>())
            {
                if (!(handler is Behaviour b) || b.enabled) handlers.Add(handler);
            }
            return handlers;
        }
    }
}
