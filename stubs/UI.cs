// Stand-in for the engine's UI and event system (Canvas, Text, Image, RawImage, Button,
// GraphicRaycaster, EventSystem, PointerEventData, ExecuteEvents): graphics are rects on their
// canvas, found under a screen point through the main camera, and events go to the handlers of
// the object they are sent to.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public bool raycastTarget = true;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;

        /// <summary>The width the text needs: half its font size for each character.</summary>
        public float preferredWidth => text.Length * fontSize * 0.5f;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Button : Behaviour, IPointerClickHandler
    {
        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call) => listeners.Add(call);

            public void Invoke()
            {
                foreach (Action a in listeners.ToArray()) a();
            }
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled) onClick.Invoke();
        }

        internal override Component CopyFor(GameObject owner)
        {
            var b = (Button)base.CopyFor(owner);
            b.onClick = new ButtonClickedEvent();
            return b;
        }
    }

    public class GraphicRaycaster : Behaviour
    {
        /// <summary>Adds the graphics of this canvas under the event's screen point, the front-most first.</summary>
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            // Every canvas is taken as world space seen by the main camera; Unity's raycaster uses
            // the canvas's own event camera, or none for a screen-space overlay canvas.
            Camera cam = Camera.main;
            if (cam == null) return;
            var hits = new List<RaycastResult>();
            foreach (Graphic g in Graphics(transform))
            {
                if (!g.isActiveAndEnabled || !g.raycastTarget || !(g.transform is RectTransform rt)) continue;
                Rect r = rt.rect;
                Vector3[] corners = new[] { new Vector2(r.x, r.y), new Vector2(r.x + r.width, r.y), new Vector2(r.x + r.width, r.y + r.height), new Vector2(r.x, r.y + r.height) }
                    .Select(c => cam.WorldToScreenPoint(rt.TransformPoint(c))).ToArray();
                if (corners.Any(c => c.z <= 0)) continue;
                if (Inside(eventData.position, corners)) hits.Add(new RaycastResult { gameObject = g.gameObject });
            }
            hits.Reverse();
            resultAppendList.AddRange(hits);
        }

        static IEnumerable<Graphic> Graphics(Transform t) =>
            t.gameObject.components.OfType<Graphic>().Concat(t.children.ToArray().SelectMany(Graphics));

        static bool Inside(Vector2 p, Vector3[] quad)
        {
            int sign = 0;
            for (int i = 0; i < quad.Length; i++)
            {
                Vector3 a = quad[i], b = quad[(i + 1) % quad.Length];
                float cross = (b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x);
                int s = Math.Sign(cross);
                if (s != 0 && sign != 0 && s != sign) return false;
                if (s != 0) sign = s;
            }
            return true;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current { get; set; }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system is dropped here; Unity's BaseEventData keeps it to reach the current
        /// input module and selected object.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 pressPosition;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public interface ICancelHandler : IEventSystemHandler
    {
        void OnCancel(BaseEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T>(T handler, BaseEventData eventData);

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler => (h, d) => h.OnPointerEnter((PointerEventData)d);
        public static EventFunction<IPointerExitHandler> pointerExitHandler => (h, d) => h.OnPointerExit((PointerEventData)d);
        public static EventFunction<IPointerDownHandler> pointerDownHandler => (h, d) => h.OnPointerDown((PointerEventData)d);
        public static EventFunction<IPointerUpHandler> pointerUpHandler => (h, d) => h.OnPointerUp((PointerEventData)d);
        public static EventFunction<IPointerClickHandler> pointerClickHandler => (h, d) => h.OnPointerClick((PointerEventData)d);
        public static EventFunction<IDeselectHandler> deselectHandler => (h, d) => h.OnDeselect(d);
        public static EventFunction<ICancelHandler> cancelHandler => (h, d) => h.OnCancel(d);
        public static EventFunction<IEndDragHandler> endDragHandler => (h, d) => h.OnEndDrag((PointerEventData)d);

        /// <summary>Sends the event to each enabled handler on the target itself; true if one took it.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            T[] handlers = target.components.OfType<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
            // An exception from a handler propagates here and skips the rest; Unity catches and
            // logs it for each handler and goes on to the next.
            foreach (T h in handlers) functor(h, eventData);
            return handlers.Length > 0;
        }
    }
}
