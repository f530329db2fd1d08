// Stand-in for the engine's InputField (plain: no caret or text is drawn; focus, typed text from
// Input.inputString, Backspace, Return to submit, Escape to cancel and the events are real).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IUpdateSelectedHandler, IPointerClickHandler, ISubmitHandler
    {
        public enum ContentType { Standard = 0, Autocorrected = 1, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4, Name = 5, EmailAddress = 6, Password = 7, Pin = 8, Custom = 9 }
        public enum LineType { SingleLine = 0, MultiLineSubmit = 1, MultiLineNewline = 2 }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] private ContentType m_ContentType = ContentType.Standard;
        [SerializeField] private LineType m_LineType = LineType.SingleLine;
        [SerializeField] private int m_CharacterLimit;
        [SerializeField] private bool m_ReadOnly;
        [SerializeField] private bool m_ShouldActivateOnSelect = true;
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private SubmitEvent m_OnSubmit = new SubmitEvent();
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] protected string m_Text = string.Empty;

        private bool m_AllowInput;
        private bool m_ShouldActivateNextUpdate;
        private bool m_WasCanceled;
        private string m_OriginalText = string.Empty;
        private int m_CaretPosition;

        #region properties
        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        public void SetTextWithoutNotify(string input)
        {
            SetText(input, false);
        }

        public Text textComponent
        {
            get { return m_TextComponent; }
            set
            {
                m_TextComponent = value;
                UpdateLabel();
            }
        }

        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set
            {
                m_CharacterLimit = Math.Max(0, value);
                SetText(m_Text, true);
            }
        }

        /// <summary>
        /// Only stored here; in Unity setting contentType also sets lineType, the input and
        /// keyboard types and the character validation to match it.
        /// </summary>
        public ContentType contentType { get { return m_ContentType; } set { m_ContentType = value; } }
        public LineType lineType { get { return m_LineType; } set { m_LineType = value; } }
        public bool multiLine { get { return m_LineType != LineType.SingleLine; } }
        public bool readOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }
        public bool shouldActivateOnSelect { get { return m_ShouldActivateOnSelect; } set { m_ShouldActivateOnSelect = value; } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public SubmitEvent onSubmit { get { return m_OnSubmit; } set { m_OnSubmit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public bool isFocused { get { return m_AllowInput; } }
        public bool wasCanceled { get { return m_WasCanceled; } }

        public int caretPosition
        {
            get { return m_CaretPosition; }
            set { m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length); }
        }
        #endregion

        protected void SetText(string value, bool sendCallback)
        {
            string v = value ?? string.Empty;
            if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit)
            {
                v = v.Substring(0, m_CharacterLimit);
            }
            if (v == m_Text)
            {
                return;
            }
            m_Text = v;
            m_CaretPosition = Mathf.Clamp(m_CaretPosition, 0, m_Text.Length);
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(m_Text);
            }
            UpdateLabel();
        }

        /// <summary>Shows the text on the text component (stars for a password).</summary>
        protected virtual void UpdateLabel()
        {
            if (m_TextComponent != null)
            {
                // Always '*' here, where Unity draws its asteriskChar property, which defaults to
                // '*'.
                m_TextComponent.text = m_ContentType == ContentType.Password ? new string('*', m_Text.Length) : m_Text;
            }
        }

        #region focus
        /// <summary>The field takes the focus at its next update.</summary>
        public void ActivateInputField()
        {
            // Unity also returns early when there is no text component or it has no font; this
            // stub activates without one.
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            m_ShouldActivateNextUpdate = true;
        }

        private void activateInputFieldInternal()
        {
            if (EventSystem.current == null)
            {
                return;
            }
            if (EventSystem.current.currentSelectedGameObject != gameObject)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
            m_AllowInput = true;
            m_WasCanceled = false;
            m_OriginalText = m_Text;
            m_CaretPosition = m_Text.Length;
        }

        /// <summary>Ends editing: a cancel restores the text from before; onEndEdit gets the text.</summary>
        public void DeactivateInputField()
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
            m_OnEndEdit.Invoke(m_Text);
        }

        protected virtual void LateUpdate()
        {
            if (m_ShouldActivateNextUpdate)
            {
                if (!isFocused)
                {
                    activateInputFieldInternal();
                }
                m_ShouldActivateNextUpdate = false;
            }
        }

        protected override void OnDisable()
        {
            m_AllowInput = false;
            m_ShouldActivateNextUpdate = false;
            base.OnDisable();
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            if (m_ShouldActivateOnSelect)
            {
                ActivateInputField();
            }
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                ActivateInputField();
            }
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (IsActive() && IsInteractable() && !isFocused)
            {
                m_ShouldActivateNextUpdate = true;
            }
        }
        #endregion

        #region typing
        /// <summary>While focused: Escape cancels, typed characters are appended, Backspace deletes, Return submits (or breaks the line).</summary>
        public virtual void OnUpdateSelected(BaseEventData eventData)
        {
            if (!isFocused)
            {
                return;
            }
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                m_WasCanceled = true;
                DeactivateInputField();
                eventData.Use();
                return;
            }
            // Unity reads the frame's keyboard Events instead, so arrow keys, Delete, selection
            // and copy or paste have no effect in this stub.
            foreach (char c in Input.inputString)
            {
                if (c == '\b')
                {
                    backspace();
                }
                else if (c != '\n' && c != '\r')
                {
                    Append(c);
                }
            }
            if (Input.GetKeyDown(KeyCode.Backspace))
            {
                backspace();
            }
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                if (m_LineType == LineType.MultiLineNewline)
                {
                    Append('\n');
                }
                else
                {
                    m_OnSubmit.Invoke(m_Text);
                    DeactivateInputField();
                }
            }
            eventData.Use();
        }

        protected virtual void Append(string input)
        {
            foreach (char c in input)
            {
                Append(c);
            }
        }

        protected virtual void Append(char input)
        {
            if (m_ReadOnly || (m_CharacterLimit > 0 && m_Text.Length >= m_CharacterLimit) || !isValidChar(input))
            {
                return;
            }
            int caret = Mathf.Clamp(m_CaretPosition, 0, m_Text.Length);
            SetText(m_Text.Insert(caret, input.ToString()), true);
            m_CaretPosition = caret + 1;
        }

        private void backspace()
        {
            if (m_ReadOnly || m_CaretPosition <= 0 || m_Text.Length == 0)
            {
                return;
            }
            int caret = Mathf.Clamp(m_CaretPosition, 1, m_Text.Length);
            SetText(m_Text.Remove(caret - 1, 1), true);
            m_CaretPosition = caret - 1;
        }

        private bool isValidChar(char c)
        {
            switch (m_ContentType)
            {
                case ContentType.IntegerNumber:
                    return char.IsDigit(c) || (c == '-' && m_CaretPosition == 0 && !m_Text.Contains("-"));
                case ContentType.DecimalNumber:
                    return char.IsDigit(c) || (c == '-' && m_CaretPosition == 0 && !m_Text.Contains("-")) || (c == '.' && !m_Text.Contains("."));
                case ContentType.Pin:
                    return char.IsDigit(c);
                case ContentType.Alphanumeric:
                    return char.IsLetterOrDigit(c);
            }
            // Name and EmailAddress reach this default like Standard, so the capitalization and
            // email character rules Unity applies to them do not happen here.
            return c == '\n' ? m_LineType != LineType.SingleLine : !char.IsControl(c);
        }
        #endregion
    }
}
