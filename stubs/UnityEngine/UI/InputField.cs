// Stand-in for Unity's legacy uGUI text field (UnityEngine.UI.InputField): holds its text, shows it
// (or its asterisks) in the text component, and raises its events. Focus comes at once on select or
// activation; TypeKeys plays typed keys through the field's validation as the keyboard would.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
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

        public enum CharacterValidation
        {
            None,
            Integer,
            Decimal,
            Alphanumeric,
            Name,
            EmailAddress
        }

        [Serializable]
        public class EndEditEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] private ContentType m_ContentType = ContentType.Standard;
        [SerializeField] private CharacterValidation m_CharacterValidation = CharacterValidation.None;
        [SerializeField] private bool m_SingleLine = true;
        [SerializeField] private bool m_Password;
        [SerializeField] private EndEditEvent m_OnDidEndEdit = new EndEditEvent();
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] protected string m_Text = string.Empty;

        [NonSerialized] private bool m_AllowInput;
        [NonSerialized] protected int m_CaretPosition;
        [NonSerialized] protected int m_CaretSelectPosition;

        public string text
        {
            get { return m_Text; }
            set { SetText(value); }
        }

        public bool isFocused => m_AllowInput;

        public Text textComponent
        {
            get { return m_TextComponent; }
            set { m_TextComponent = value; }
        }

        /// <summary>Setting it sets the validation, line type and password display that go with it.</summary>
        public ContentType contentType
        {
            get { return m_ContentType; }
            set
            {
                m_ContentType = value;
                EnforceContentType();
            }
        }

        public Color caretColor { get; set; } = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);

        public int caretWidth { get; set; } = 1;

        public EndEditEvent onEndEdit { get { return m_OnDidEndEdit; } set { m_OnDidEndEdit = value; } }

        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public int caretPosition
        {
            get { return m_CaretSelectPosition; }
            set
            {
                selectionAnchorPosition = value;
                m_CaretSelectPosition = m_CaretPosition;
            }
        }

        public int selectionAnchorPosition
        {
            get { return m_CaretPosition; }
            set { m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length); }
        }

        /// <summary>Sets the text as the engine does: line breaks dropped on a single line, each character validated.</summary>
        private void SetText(string value)
        {
            if (m_Text == value)
            {
                return;
            }
            value = value ?? string.Empty;
            if (m_SingleLine)
            {
                value = value.Replace("\n", "").Replace("\t", "");
            }
            if (m_CharacterValidation != CharacterValidation.None)
            {
                m_Text = string.Empty;
                foreach (char ch in value)
                {
                    char c = Validate(m_Text, m_Text.Length, ch);
                    if (c != '\0')
                    {
                        m_Text += c;
                    }
                }
            }
            else
            {
                m_Text = value;
            }
            m_CaretPosition = Mathf.Min(m_CaretPosition, m_Text.Length);
            m_CaretSelectPosition = Mathf.Min(m_CaretSelectPosition, m_Text.Length);
            m_OnValueChanged.Invoke(m_Text);
            UpdateLabel();
        }

        private char Validate(string currentText, int pos, char ch)
        {
            var kind = (InputValidationKind)Enum.Parse(typeof(InputValidationKind), m_CharacterValidation.ToString());
            return InputValidation.Validate(kind, currentText, pos, ch, null);
        }

        private void EnforceContentType()
        {
            m_Password = m_ContentType == ContentType.Password || m_ContentType == ContentType.Pin;
            if (m_ContentType != ContentType.Standard && m_ContentType != ContentType.Autocorrected && m_ContentType != ContentType.Custom)
            {
                m_SingleLine = true;
            }
            switch (m_ContentType)
            {
                case ContentType.IntegerNumber:
                case ContentType.Pin:
                    m_CharacterValidation = CharacterValidation.Integer;
                    break;
                case ContentType.DecimalNumber:
                    m_CharacterValidation = CharacterValidation.Decimal;
                    break;
                case ContentType.Alphanumeric:
                    m_CharacterValidation = CharacterValidation.Alphanumeric;
                    break;
                case ContentType.Name:
                    m_CharacterValidation = CharacterValidation.Name;
                    break;
                case ContentType.EmailAddress:
                    m_CharacterValidation = CharacterValidation.EmailAddress;
                    break;
                case ContentType.Custom:
                    break;
                default:
                    m_CharacterValidation = CharacterValidation.None;
                    break;
            }
        }

        /// <summary>Shows the text (as asterisks for a password) in the text component, and the placeholder when empty.</summary>
        private void UpdateLabel()
        {
            if (m_Placeholder != null)
            {
                m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
            }
            if (m_TextComponent != null)
            {
                m_TextComponent.text = m_Password ? new string('*', m_Text.Length) : m_Text;
            }
        }

        public void MoveTextEnd(bool shift)
        {
            m_CaretSelectPosition = m_Text.Length;
            if (!shift)
            {
                m_CaretPosition = m_CaretSelectPosition;
            }
        }

        /// <summary>Gives the field focus at once, with the caret at the end of the text.</summary>
        public void ActivateInputField()
        {
            if (m_TextComponent == null || !IsActive() || !IsInteractable() || m_AllowInput)
            {
                return;
            }
            m_AllowInput = true;
            MoveTextEnd(false);
            UpdateLabel();
        }

        public void DeactivateInputField()
        {
            if (!m_AllowInput)
            {
                return;
            }
            m_AllowInput = false;
            m_CaretPosition = m_CaretSelectPosition = 0;
            m_OnDidEndEdit.Invoke(m_Text);
            UpdateLabel();
        }

        /// <summary>Stand-in only: plays typed keys into the focused field: '\b' deletes back, '\n' ends a single line, others are validated and inserted at the caret.</summary>
        public void TypeKeys(string keys)
        {
            foreach (char ch in keys)
            {
                if (!m_AllowInput)
                {
                    return;
                }
                int start = Math.Min(m_CaretPosition, m_CaretSelectPosition);
                int end = Math.Max(m_CaretPosition, m_CaretSelectPosition);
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
                if ((ch == '\n' || ch == '\r') && m_SingleLine)
                {
                    DeactivateInputField();
                    return;
                }
                string current = end > start ? m_Text.Remove(start, end - start) : m_Text;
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
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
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
            if (IsActive() && IsInteractable() && !isFocused)
            {
                ActivateInputField();
            }
        }
    }
}
