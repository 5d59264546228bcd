// Stand-in for Unity's uGUI scroll view (UnityEngine.UI.ScrollRect): the normalized positions are
// worked out from the content's and the viewport's rectangles and move the content when set; a drag
// or a scroll moves the content at once (no inertia or elastic spring) and raises onValueChanged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic,
            Clamped
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private Scrollbar m_HorizontalScrollbar;
        [SerializeField] private Scrollbar m_VerticalScrollbar;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        [NonSerialized] private Vector2 m_PointerStartLocalCursor;
        [NonSerialized] private Vector2 m_ContentStartPosition;
        [NonSerialized] private bool m_Dragging;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }

        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }

        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }

        public float scrollSensitivity { get; set; } = 1f;

        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }

        public Scrollbar horizontalScrollbar
        {
            get { return m_HorizontalScrollbar; }
            set
            {
                if (m_HorizontalScrollbar != null)
                {
                    m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
                }
                m_HorizontalScrollbar = value;
                if (m_HorizontalScrollbar != null && isActiveAndEnabled)
                {
                    m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
                }
            }
        }

        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set
            {
                if (m_VerticalScrollbar != null)
                {
                    m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
                }
                m_VerticalScrollbar = value;
                if (m_VerticalScrollbar != null && isActiveAndEnabled)
                {
                    m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
                }
            }
        }

        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        protected RectTransform viewRect => m_Viewport != null ? m_Viewport : (RectTransform)transform;

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        protected virtual void SetHorizontalNormalizedPosition(float value)
        {
            SetNormalizedPosition(value, 0);
        }

        protected virtual void SetVerticalNormalizedPosition(float value)
        {
            SetNormalizedPosition(value, 1);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_HorizontalScrollbar != null)
            {
                m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
            }
            if (m_VerticalScrollbar != null)
            {
                m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
            }
        }

        protected override void OnDisable()
        {
            if (m_HorizontalScrollbar != null)
            {
                m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
            }
            if (m_VerticalScrollbar != null)
            {
                m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
            }
            m_Dragging = false;
            base.OnDisable();
        }

        /// <summary>The content's corners in the viewport's space: (min, max).</summary>
        private void GetBounds(out Vector2 contentMin, out Vector2 contentMax, out Vector2 viewMin, out Vector2 viewMax)
        {
            Rect view = viewRect.rect;
            viewMin = new Vector2(view.xMin, view.yMin);
            viewMax = new Vector2(view.xMax, view.yMax);
            contentMin = viewMin;
            contentMax = viewMax;
            if (m_Content == null)
            {
                return;
            }
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            contentMin = new Vector2(float.MaxValue, float.MaxValue);
            contentMax = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector3 corner in corners)
            {
                Vector3 local = viewRect.InverseTransformPoint(corner);
                contentMin = new Vector2(Mathf.Min(contentMin.x, local.x), Mathf.Min(contentMin.y, local.y));
                contentMax = new Vector2(Mathf.Max(contentMax.x, local.x), Mathf.Max(contentMax.y, local.y));
            }
        }

        private static float Axis(Vector2 v, int axis)
        {
            return axis == 0 ? v.x : v.y;
        }

        private float GetNormalizedPosition(int axis)
        {
            GetBounds(out Vector2 contentMin, out Vector2 contentMax, out Vector2 viewMin, out Vector2 viewMax);
            float contentSize = Axis(contentMax, axis) - Axis(contentMin, axis);
            float viewSize = Axis(viewMax, axis) - Axis(viewMin, axis);
            if (contentSize <= viewSize || Mathf.Approximately(contentSize, viewSize))
            {
                return Axis(viewMin, axis) > Axis(contentMin, axis) ? 1f : 0f;
            }
            return (Axis(viewMin, axis) - Axis(contentMin, axis)) / (contentSize - viewSize);
        }

        /// <summary>Moves the content so that the given share of its hidden length lies below (or left of) the view.</summary>
        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null)
            {
                return;
            }
            GetBounds(out Vector2 contentMin, out Vector2 contentMax, out Vector2 viewMin, out Vector2 viewMax);
            float hiddenLength = (Axis(contentMax, axis) - Axis(contentMin, axis)) - (Axis(viewMax, axis) - Axis(viewMin, axis));
            float contentBoundsMinPosition = Axis(viewMin, axis) - value * hiddenLength;
            float offset = contentBoundsMinPosition - Axis(contentMin, axis);
            if (Mathf.Abs(offset) > 0.01f)
            {
                MoveContent(axis == 0 ? new Vector2(offset, 0f) : new Vector2(0f, offset));
            }
        }

        private void MoveContent(Vector2 offset)
        {
            m_Content.anchoredPosition = m_Content.anchoredPosition + offset;
            UpdateScrollbars();
            m_OnValueChanged.Invoke(normalizedPosition);
        }

        private void UpdateScrollbars()
        {
            if (m_HorizontalScrollbar != null)
            {
                m_HorizontalScrollbar.SetValueWithoutNotify(horizontalNormalizedPosition);
            }
            if (m_VerticalScrollbar != null)
            {
                m_VerticalScrollbar.SetValueWithoutNotify(verticalNormalizedPosition);
            }
        }

        /// <summary>Keeps a clamped (or elastic, once settled) content inside the view.</summary>
        private Vector2 ClampOffset(Vector2 offset)
        {
            if (m_MovementType == MovementType.Unrestricted)
            {
                return offset;
            }
            GetBounds(out Vector2 contentMin, out Vector2 contentMax, out Vector2 viewMin, out Vector2 viewMax);
            float x = ClampAxis(offset.x, contentMin.x, contentMax.x, viewMin.x, viewMax.x);
            float y = ClampAxis(offset.y, contentMin.y, contentMax.y, viewMin.y, viewMax.y);
            return new Vector2(x, y);
        }

        private static float ClampAxis(float delta, float contentMin, float contentMax, float viewMin, float viewMax)
        {
            float newMin = contentMin + delta;
            float newMax = contentMax + delta;
            if (contentMax - contentMin <= viewMax - viewMin)
            {
                return 0f;
            }
            if (newMin > viewMin)
            {
                return viewMin - contentMin;
            }
            if (newMax < viewMax)
            {
                return viewMax - contentMax;
            }
            return delta;
        }

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || m_Content == null)
            {
                return;
            }
            Vector2 delta = new Vector2(data.scrollDelta.x, -data.scrollDelta.y);
            if (vertical && !horizontal)
            {
                if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
                {
                    delta = new Vector2(delta.x, delta.x);
                }
                delta = new Vector2(0f, delta.y);
            }
            if (horizontal && !vertical)
            {
                if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x))
                {
                    delta = new Vector2(delta.y, delta.y);
                }
                delta = new Vector2(delta.x, 0f);
            }
            Vector2 offset = ClampOffset(delta * scrollSensitivity);
            MoveContent(offset);
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null)
            {
                return;
            }
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out m_PointerStartLocalCursor);
            m_ContentStartPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            m_Dragging = false;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null)
            {
                return;
            }
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out Vector2 localCursor))
            {
                return;
            }
            Vector2 pointerDelta = localCursor - m_PointerStartLocalCursor;
            Vector2 target = m_ContentStartPosition + pointerDelta;
            Vector2 offset = target - m_Content.anchoredPosition;
            if (!m_Horizontal)
            {
                offset = new Vector2(0f, offset.y);
            }
            if (!m_Vertical)
            {
                offset = new Vector2(offset.x, 0f);
            }
            MoveContent(ClampOffset(offset));
        }
    }
}
