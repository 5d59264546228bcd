// Stand-in for TextMesh Pro's input field (TMPro.TMP_InputField): holds its text, shows it (or its
// asterisks) in the text component, and raises its events. Setting text is not validated, as in
// TMP; focus comes at once on select or activation; TypeKeys plays typed keys through the field's
// validation as the keyboard would.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ContentType
        {
            Standard,
            Autocorrected,
            IntegerNumber,
            DecimalNumber,
            Alphanumeric,
            Name,
            EmailAddress,
            Password,
            Pin,
            Custom
        }

        public enum InputType
        {
            Standard,
            AutoCorrect,
            Password
        }

        public enum CharacterValidation
        {
            None,
            Digit,
            Integer,
            Decimal,
            Alphanumeric,
            Name,
            Regex,
            EmailAddress,
            CustomValidator
        }

        public enum LineType
        {
            SingleLine,
            MultiLineSubmit,
            MultiLineNewline
        }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [Serializable]
        public class SelectionEvent : UnityEvent<string> { }

        [SerializeField] protected TMP_Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] protected Scrollbar m_VerticalScrollbar;
        [SerializeField] private ContentType m_ContentType = ContentType.Standard;
        [SerializeField] private InputType m_InputType = InputType.Standard;
        [SerializeField] private LineType m_LineType = LineType.SingleLine;
        [SerializeField] private CharacterValidation m_CharacterValidation = CharacterValidation.None;
        [SerializeField] private string m_RegexValue = string.Empty;
        [SerializeField] private int m_CharacterLimit;
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private SubmitEvent m_OnSubmit = new SubmitEvent();
        [SerializeField] private SelectionEvent m_OnSelect = new SelectionEvent();
        [SerializeField] private SelectionEvent m_OnDeselect = new SelectionEvent();
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] private OnValidateInput m_OnValidateInput;
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private bool m_ReadOnly;

        [NonSerialized] private bool m_AllowInput;
        [NonSerialized] private bool m_WasCanceled;
        [NonSerialized] private string m_OriginalText = string.Empty;
        [NonSerialized] protected int m_StringPosition;
        [NonSerialized] protected int m_StringSelectPosition;

        public string text
        {
            get { return m_Text; }
            set { SetText(value); }
        }

        public void SetTextWithoutNotify(string input)
        {
            SetText(input, false);
        }

        public bool isFocused => m_AllowInput;

        public TMP_Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; } }

        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; } }

        public Scrollbar verticalScrollbar { get { return m_VerticalScrollbar; } set { m_VerticalScrollbar = value; } }

        public ContentType contentType
        {
            get { return m_ContentType; }
            set
            {
                m_ContentType = value;
                EnforceContentType();
            }
        }

        public CharacterValidation characterValidation
        {
            get { return m_CharacterValidation; }
            set { m_CharacterValidation = value; }
        }

        public bool readOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }

        public Color caretColor { get; set; } = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);

        public int caretWidth { get; set; } = 1;

        public bool onFocusSelectAll { get; set; } = true;

        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set { m_CharacterLimit = Math.Max(0, value); }
        }

        /// <summary>The text component's font size; setting it sets the placeholder's too.</summary>
        public float pointSize
        {
            get { return m_TextComponent != null ? m_TextComponent.fontSize : 0f; }
            set
            {
                if (m_TextComponent != null)
                {
                    m_TextComponent.fontSize = value;
                }
                if (m_Placeholder is TMP_Text placeholderText)
                {
                    placeholderText.fontSize = value;
                }
            }
        }

        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }

        public SubmitEvent onSubmit { get { return m_OnSubmit; } set { m_OnSubmit = value; } }

        public SelectionEvent onSelect { get { return m_OnSelect; } set { m_OnSelect = value; } }

        public SelectionEvent onDeselect { get { return m_OnDeselect; } set { m_OnDeselect = value; } }

        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public OnValidateInput onValidateInput { get { return m_OnValidateInput; } set { m_OnValidateInput = value; } }

        public int caretPosition
        {
            get { return m_StringSelectPosition; }
            set
            {
                selectionAnchorPosition = value;
                m_StringSelectPosition = m_StringPosition;
            }
        }

        public int selectionAnchorPosition
        {
            get { return m_StringPosition; }
            set { m_StringPosition = Mathf.Clamp(value, 0, m_Text.Length); }
        }

        private void SetText(string value, bool sendCallback = true)
        {
            if (m_Text == value)
            {
                return;
            }
            m_Text = (value ?? string.Empty).Replace("\0", string.Empty);
            m_StringPosition = Mathf.Min(m_StringPosition, m_Text.Length);
            m_StringSelectPosition = Mathf.Min(m_StringSelectPosition, m_Text.Length);
            UpdateLabel();
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        private char Validate(string currentText, int pos, char ch)
        {
            if (m_OnValidateInput != null)
            {
                return m_OnValidateInput(currentText, pos, ch);
            }
            if (m_CharacterValidation == CharacterValidation.CustomValidator)
            {
                return ch;
            }
            var kind = (InputValidationKind)Enum.Parse(typeof(InputValidationKind), m_CharacterValidation.ToString());
            return InputValidation.Validate(kind, currentText, pos, ch, m_RegexValue);
        }

        public void EnforceContentType()
        {
            switch (m_ContentType)
            {
                case ContentType.Standard:
                    m_InputType = InputType.Standard;
                    m_CharacterValidation = CharacterValidation.None;
                    break;
                case ContentType.Autocorrected:
                    m_InputType = InputType.AutoCorrect;
                    m_CharacterValidation = CharacterValidation.None;
                    break;
                case ContentType.IntegerNumber:
                    m_LineType = LineType.SingleLine;
                    m_InputType = InputType.Standard;
                    m_CharacterValidation = CharacterValidation.Integer;
                    break;
                case ContentType.DecimalNumber:
                    m_LineType = LineType.SingleLine;
                    m_InputType = InputType.Standard;
                    m_CharacterValidation = CharacterValidation.Decimal;
                    break;
                case ContentType.Alphanumeric:
                    m_LineType = LineType.SingleLine;
                    m_InputType = InputType.Standard;
                    m_CharacterValidation = CharacterValidation.Alphanumeric;
                    break;
                case ContentType.Name:
                    m_LineType = LineType.SingleLine;
                    m_InputType = InputType.Standard;
                    m_CharacterValidation = CharacterValidation.Name;
                    break;
                case ContentType.EmailAddress:
                    m_LineType = LineType.SingleLine;
                    m_InputType = InputType.Standard;
                    m_CharacterValidation = CharacterValidation.EmailAddress;
                    break;
                case ContentType.Password:
                    m_LineType = LineType.SingleLine;
                    m_InputType = InputType.Password;
                    m_CharacterValidation = CharacterValidation.None;
                    break;
                case ContentType.Pin:
                    m_LineType = LineType.SingleLine;
                    m_InputType = InputType.Password;
                    m_CharacterValidation = CharacterValidation.Digit;
                    break;
            }
        }

        /// <summary>Shows the text (as asterisks for a password) in the text component, and the placeholder when empty.</summary>
        protected void UpdateLabel()
        {
            if (m_Placeholder != null)
            {
                m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
            }
            if (m_TextComponent != null)
            {
                m_TextComponent.text = m_InputType == InputType.Password ? new string('*', m_Text.Length) : m_Text;
            }
        }

        public void ForceLabelUpdate()
        {
            UpdateLabel();
        }

        public void MoveTextEnd(bool shift)
        {
            m_StringSelectPosition = m_Text.Length;
            if (!shift)
            {
                m_StringPosition = m_StringSelectPosition;
            }
        }

        /// <summary>Gives the field focus at once; the caret goes to the end, or all is selected when onFocusSelectAll.</summary>
        public void ActivateInputField()
        {
            if (m_TextComponent == null || !IsActive() || !IsInteractable() || m_AllowInput)
            {
                return;
            }
            m_AllowInput = true;
            m_OriginalText = m_Text;
            m_WasCanceled = false;
            MoveTextEnd(false);
            if (onFocusSelectAll)
            {
                m_StringPosition = 0;
            }
            UpdateLabel();
        }

        public void DeactivateInputField(bool clearSelection = false)
        {
            if (!m_AllowInput)
            {
                return;
            }
            m_AllowInput = false;
            if (m_WasCanceled)
            {
                text = m_OriginalText;
            }
            m_StringPosition = m_StringSelectPosition = 0;
            m_OnEndEdit.Invoke(m_Text);
            UpdateLabel();
        }

        /// <summary>Stand-in only: plays typed keys into the focused field: '\b' deletes back, '\n' ends a single line with submit, '\u001b' cancels, others are validated and inserted at the caret.</summary>
        public void TypeKeys(string keys)
        {
            foreach (char ch in keys)
            {
                if (!m_AllowInput)
                {
                    return;
                }
                if (ch == '\u001b')
                {
                    m_WasCanceled = true;
                    DeactivateInputField();
                    return;
                }
                if ((ch == '\n' || ch == '\r') && m_LineType != LineType.MultiLineNewline)
                {
                    if (!string.IsNullOrEmpty(m_Text))
                    {
                        m_OnSubmit.Invoke(m_Text);
                    }
                    DeactivateInputField();
                    return;
                }
                if (m_ReadOnly)
                {
                    continue;
                }
                int start = Math.Min(m_StringPosition, m_StringSelectPosition);
                int end = Math.Max(m_StringPosition, m_StringSelectPosition);
                if (ch == '\b')
                {
                    if (start == end && start > 0)
                    {
                        start--;
                    }
                    if (end > start)
                    {
                        m_Text = m_Text.Remove(start, end - start);
                        caretPosition = start;
                        m_OnValueChanged.Invoke(m_Text);
                        UpdateLabel();
                    }
                    continue;
                }
                string current = end > start ? m_Text.Remove(start, end - start) : m_Text;
                if (m_CharacterLimit > 0 && current.Length >= m_CharacterLimit)
                {
                    continue;
                }
                char valid = Validate(current, start, ch);
                if (valid == '\0')
                {
                    continue;
                }
                m_Text = current.Insert(start, valid.ToString());
                caretPosition = start + 1;
                m_OnValueChanged.Invoke(m_Text);
                UpdateLabel();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateLabel();
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            m_OnSelect.Invoke(m_Text);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
            m_OnDeselect.Invoke(m_Text);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            ActivateInputField();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            if (!isFocused)
            {
                ActivateInputField();
            }
            m_OnSubmit.Invoke(m_Text);
        }
    }
}
