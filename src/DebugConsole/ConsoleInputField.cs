using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZalveTec.DebugConsole
{
    /// <summary>
    /// The console's input line: Return hands the typed line on through onSubmit, then empties the
    /// line and, with Continue, keeps the focus for the next command.
    /// </summary>
    public class ConsoleInputField : InputField
    {
        [SerializeField]
        private ConsoleInputFieldEditStateEnum editStateOnSubmit = ConsoleInputFieldEditStateEnum.Continue;

        /// <summary>
        /// The line typed so far.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public override void OnUpdateSelected(BaseEventData eventData)
        {
            if (isFocused && (UnityEngine.Input.GetKeyDown(KeyCode.Return) || UnityEngine.Input.GetKeyDown(KeyCode.KeypadEnter)))
            {
                onSubmit.Invoke(Text);
                Text = string.Empty;
                if (editStateOnSubmit == ConsoleInputFieldEditStateEnum.Finish)
                {
                    DeactivateInputField();
                }
                eventData.Use();
                return;
            }

            base.OnUpdateSelected(eventData);
        }
    }
}
