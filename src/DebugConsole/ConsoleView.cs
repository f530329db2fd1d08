/*
 * Shows a debug console panel driven by a ConsoleController. Start creates the controller,
 * subscribes to its visibility and log events, and draws the log it already holds; after that the
 * controller updates the view only through those two events. Pressing Tab opens the panel, and
 * showing it focuses the input field. runCommand hands the field's text to the controller. The
 * event handlers are removed in OnDisable and OnDestroy and added again in OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalveTec.DebugConsole
{
    public class ConsoleView : MonoBehaviour
    {
        public GameObject viewContainer;
        public Text logTextArea;
        public ConsoleInputField inputField;

        private ConsoleController consoleController;

        void Start()
        {
            consoleController = new ConsoleController();
            if (consoleController != null)
            {
                consoleController.VisibilityChangedEvent += onVisibilityChanged;
                consoleController.LogChangedEvent += onLogChanged;
            }
            updateLogStr(consoleController.log);
        }

        /// <summary>
        /// Subscribes again after a disable; the first subscription is made in Start.
        /// </summary>
        void OnEnable()
        {
            // Unity calls OnEnable before Start, so the controller is still null on the first
            // enable and this block does nothing then.
            if (consoleController != null)
            {
                consoleController.VisibilityChangedEvent += onVisibilityChanged;
                consoleController.LogChangedEvent += onLogChanged;
            }
        }

        void OnDisable()
        {
            consoleController.VisibilityChangedEvent -= onVisibilityChanged;
            consoleController.LogChangedEvent -= onLogChanged;
        }

        void OnDestroy()
        {
            // OnDisable has already removed these handlers by the time the object is destroyed;
            // removing a delegate that is not subscribed has no effect.
            consoleController.VisibilityChangedEvent -= onVisibilityChanged;
            consoleController.LogChangedEvent -= onLogChanged;
        }

        private void Update()
        {
            // The panel must already be hidden for this to fire, so the toggle here can only open
            // it; closing comes through the controller's visibility event.
            if (UnityEngine.Input.GetKeyUp(KeyCode.Tab) && !viewContainer.activeSelf)
            {
                toggleVisibility();
            }
        }

        private void toggleVisibility()
        {
            setVisibility(!viewContainer.activeSelf);
        }

        private void setVisibility(bool visible)
        {
            viewContainer.SetActive(visible);
            // Both calls are needed so the field is selected and ready to type into as soon as the
            // panel appears.
            if (visible)
            {
                inputField.Select();
                inputField.ActivateInputField();
            }
        }

        private void onVisibilityChanged(bool visible)
        {
            setVisibility(visible);
        }

        private void onLogChanged(string[] newLog)
        {
            updateLogStr(newLog);
        }
        private void updateLogStr(string[] newLog)
        {
            // A null log clears the text area; otherwise each entry goes on its own line, e.g.
            // {"a","b"} becomes "a\nb".
            if (newLog == null)
            {
                logTextArea.text = string.Empty;
            }
            else
            {
                logTextArea.text = string.Join("\n", newLog);
            }
        }

        public void runCommand()
        {
            // After the text is sent, the field is selected and reactivated so the next command
            // can be typed without clicking.
            consoleController.RunCommandString(inputField.Text);
            inputField.Select();
            inputField.ActivateInputField();
        }
    }
}
