// Stand-in for Unity's uGUI event system (UnityEngine.EventSystems): the data handed to the handlers,
// and a raycast hit.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            pointerId = -1;
            button = InputButton.Left;
        }

        public GameObject pointerEnter { get; set; }

        public RaycastResult pointerPressRaycast { get; set; }

        public int pointerId { get; set; }

        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }

        public float clickTime { get; set; }

        public int clickCount { get; set; }

        public Vector2 scrollDelta { get; set; }

        public bool dragging { get; set; }

        public InputButton button { get; set; }

        public Camera pressEventCamera => pointerPressRaycast.module != null ? pointerPressRaycast.module.eventCamera : null;
    }

    /// <summary>A hit of a raycaster: the object under the pointer and where.</summary>
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }

        public BaseRaycaster module;
        public float distance;
        public Vector3 worldPosition;
        public Vector2 screenPosition;
    }
}
