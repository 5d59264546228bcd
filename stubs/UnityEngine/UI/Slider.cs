// Stand-in for Unity's uGUI slider and scrollbar (UnityEngine.UI.Slider, Scrollbar): the value is
// clamped when set, raises onValueChanged, and places the fill and handle anchors; a
// drag sets the value from the pointer's place in the handle's area.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Slider : Selectable, IDragHandler
    {
        public enum Direction
        {
            LeftToRight,
            RightToLeft,
            BottomToTop,
            TopToBottom
        }

        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private RectTransform m_FillRect;
        [SerializeField] private RectTransform m_HandleRect;
        [SerializeField] private Direction m_Direction = Direction.LeftToRight;
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] protected float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public RectTransform handleRect
        {
            get { return m_HandleRect; }
            set
            {
                m_HandleRect = value;
                UpdateVisuals();
            }
        }

        public float minValue
        {
            get { return m_MinValue; }
            set
            {
                m_MinValue = value;
                Set(m_Value);
                UpdateVisuals();
            }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                m_MaxValue = value;
                Set(m_Value);
                UpdateVisuals();
            }
        }

        public virtual float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        public virtual void SetValueWithoutNotify(float input)
        {
            Set(input, false);
        }

        public float normalizedValue
        {
            get { return Mathf.Approximately(minValue, maxValue) ? 0f : Mathf.InverseLerp(minValue, maxValue, value); }
            set { this.value = Mathf.Lerp(minValue, maxValue, value); }
        }

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        private int axis => (m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft) ? 0 : 1;

        private bool reverseValue => m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom;

        protected virtual void Set(float input, bool sendCallback = true)
        {
            float newValue = Mathf.Clamp(input, minValue, maxValue);
            if (m_Value == newValue)
            {
                return;
            }
            m_Value = newValue;
            UpdateVisuals();
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(newValue);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Set(m_Value, false);
            UpdateVisuals();
        }

        private void UpdateVisuals()
        {
            float normalized = normalizedValue;
            if (m_FillRect != null)
            {
                Image fillImage = m_FillRect.GetComponent<Image>();
                Vector2 anchorMin = Vector2.zero;
                Vector2 anchorMax = Vector2.one;
                if (fillImage != null && fillImage.type == Image.Type.Filled)
                {
                    fillImage.fillAmount = normalized;
                }
                else if (reverseValue)
                {
                    anchorMin = SetAxis(anchorMin, 1f - normalized);
                }
                else
                {
                    anchorMax = SetAxis(anchorMax, normalized);
                }
                m_FillRect.anchorMin = anchorMin;
                m_FillRect.anchorMax = anchorMax;
            }
            if (m_HandleRect != null)
            {
                float position = reverseValue ? 1f - normalized : normalized;
                m_HandleRect.anchorMin = SetAxis(Vector2.zero, position);
                m_HandleRect.anchorMax = SetAxis(Vector2.one, position);
            }
        }

        private Vector2 SetAxis(Vector2 v, float f)
        {
            return axis == 0 ? new Vector2(f, v.y) : new Vector2(v.x, f);
        }

        private RectTransform clickRect
        {
            get
            {
                if (m_HandleRect != null && m_HandleRect.parent != null)
                {
                    return m_HandleRect.parent as RectTransform;
                }
                return m_FillRect != null && m_FillRect.parent != null ? m_FillRect.parent as RectTransform : null;
            }
        }

        private void UpdateDrag(PointerEventData eventData, Camera cam)
        {
            RectTransform area = clickRect;
            if (area == null)
            {
                return;
            }
            float size = axis == 0 ? area.rect.width : area.rect.height;
            if (size <= 0f || !RectTransformUtility.ScreenPointToLocalPointInRectangle(area, eventData.position, cam, out Vector2 localCursor))
            {
                return;
            }
            float offset = axis == 0 ? localCursor.x - area.rect.xMin : localCursor.y - area.rect.yMin;
            float val = Mathf.Clamp01(offset / size);
            normalizedValue = reverseValue ? 1f - val : val;
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            base.OnPointerDown(eventData);
            if (IsActive() && IsInteractable())
            {
                UpdateDrag(eventData, eventData.pressEventCamera);
            }
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable() || eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            UpdateDrag(eventData, eventData.pressEventCamera);
        }
    }

    public class Scrollbar : Selectable, IDragHandler
    {
        public enum Direction
        {
            LeftToRight,
            RightToLeft,
            BottomToTop,
            TopToBottom
        }

        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        [SerializeField] private RectTransform m_HandleRect;
        [SerializeField] private Direction m_Direction = Direction.LeftToRight;
        [SerializeField] private float m_Value;
        [SerializeField] private float m_Size = 0.2f;
        [SerializeField] private ScrollEvent m_OnValueChanged = new ScrollEvent();

        public RectTransform handleRect
        {
            get { return m_HandleRect; }
            set
            {
                m_HandleRect = value;
                UpdateVisuals();
            }
        }

        /// <summary>From 0 to 1.</summary>
        public float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        public virtual void SetValueWithoutNotify(float input)
        {
            Set(input, false);
        }

        public float size
        {
            get { return m_Size; }
            set
            {
                m_Size = Mathf.Clamp01(value);
                UpdateVisuals();
            }
        }

        public ScrollEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        private int axis => (m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft) ? 0 : 1;

        private bool reverseValue => m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom;

        private void Set(float input, bool sendCallback = true)
        {
            float newValue = Mathf.Clamp01(input);
            if (m_Value == newValue)
            {
                return;
            }
            m_Value = newValue;
            UpdateVisuals();
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(value);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Set(m_Value, false);
            UpdateVisuals();
        }

        private void UpdateVisuals()
        {
            if (m_HandleRect == null)
            {
                return;
            }
            float movement = Mathf.Clamp01(value) * (1f - size);
            float min = reverseValue ? 1f - movement - size : movement;
            float max = reverseValue ? 1f - movement : movement + size;
            m_HandleRect.anchorMin = axis == 0 ? new Vector2(min, 0f) : new Vector2(0f, min);
            m_HandleRect.anchorMax = axis == 0 ? new Vector2(max, 1f) : new Vector2(1f, max);
        }

        private void UpdateDrag(PointerEventData eventData)
        {
            RectTransform area = m_HandleRect != null ? m_HandleRect.parent as RectTransform : null;
            if (area == null)
            {
                return;
            }
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(area, eventData.position, eventData.pressEventCamera, out Vector2 localCursor))
            {
                return;
            }
            float length = (axis == 0 ? area.rect.width : area.rect.height) * (1f - size);
            if (length <= 0f)
            {
                return;
            }
            float handleHalf = (axis == 0 ? area.rect.width : area.rect.height) * size * 0.5f;
            float offset = (axis == 0 ? localCursor.x - area.rect.xMin : localCursor.y - area.rect.yMin) - handleHalf;
            float val = Mathf.Clamp01(offset / length);
            Set(reverseValue ? 1f - val : val);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable() || eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            UpdateDrag(eventData);
        }
    }
}
