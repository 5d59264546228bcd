// Stand-in for Unity's uGUI event system (UnityEngine.EventSystems.ExecuteEvents): sends an event to
// the enabled components of a GameObject (or of the first of its parents) that handle it. A pointer
// event does not reach a UI object that a panel over it takes (the engine's raycast hits the panel
// first): a raycast target filling a canvas sorted above the object's.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter((PointerEventData)d);
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit((PointerEventData)d);
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown((PointerEventData)d);
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp((PointerEventData)d);
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick((PointerEventData)d);
        public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, d) => h.OnBeginDrag((PointerEventData)d);
        public static EventFunction<IDragHandler> dragHandler { get; } = (h, d) => h.OnDrag((PointerEventData)d);
        public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, d) => h.OnEndDrag((PointerEventData)d);
        public static EventFunction<ISelectHandler> selectHandler { get; } = (h, d) => h.OnSelect(d);
        public static EventFunction<IDeselectHandler> deselectHandler { get; } = (h, d) => h.OnDeselect(d);
        public static EventFunction<ISubmitHandler> submitHandler { get; } = (h, d) => h.OnSubmit(d);

        /// <summary>Calls the function on each enabled component of the target that handles T; true if any did.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<T> handlers = GetEventList<T>(target);
            if (handlers.Count > 0 && eventData is PointerEventData && Covered(target))
            {
                handlers.Clear();
            }
            foreach (T handler in handlers)
            {
                try
                {
                    functor(handler, eventData);
                }
                catch (System.Exception e)
                {
                    Debug.LogError(e);
                }
            }
            return handlers.Count > 0;
        }

        /// <summary>Executes on the first of the target and its parents that handles T, and returns it.</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
            {
                if (Execute(t.gameObject, eventData, callbackFunction))
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        /// <summary>Whether an active raycast target filling its canvas, sorted above the object's, is over it.</summary>
        private static bool Covered(GameObject target)
        {
            Canvas under = target.GetComponentInParent<Canvas>()?.rootCanvas;
            return under != null && Object.FindObjectsOfType<Graphic>().Any(panel => panel.raycastTarget && panel.isActiveAndEnabled && panel.canvas != null
                && panel.canvas.rootCanvas.sortingOrder > under.sortingOrder && Fills(panel.rectTransform, panel.canvas.transform)
                && !panel.GetComponentsInParent<CanvasGroup>().Any(group => group.enabled && !group.blocksRaycasts));
        }

        /// <summary>Whether the rectangle stretches over its parent's, and so on up to the canvas.</summary>
        private static bool Fills(RectTransform rect, Transform canvas)
        {
            return rect == canvas || rect.anchorMin == Vector2.zero && rect.anchorMax == Vector2.one && rect.sizeDelta == Vector2.zero
                && rect.parent is RectTransform parent && Fills(parent, canvas);
        }

        private static List<T> GetEventList<T>(GameObject go) where T : IEventSystemHandler
        {
            var results = new List<T>();
            if (go == null || !go.activeInHierarchy)
            {
                return results;
            }
            foreach (Component component in go.GetComponents<Component>())
            {
                if (component is T handler && (!(component is Behaviour behaviour) || behaviour.isActiveAndEnabled))
                {
                    results.Add(handler);
                }
            }
            return results;
        }
    }
}
