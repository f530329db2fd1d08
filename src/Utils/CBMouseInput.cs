/*
 * Offers static mouse queries through a single scene instance, plus single-click and double-click
 * detection built on a three-state machine. UpdateInput advances the machine at most once per
 * frame. It runs either from this component's Update or from whichever getter is called first that
 * frame. LateUpdate then clears the click flags and re-arms the machine. As a result, a detected
 * click is visible to all callers only for the rest of the frame in which it was set.
 */
using UnityEngine;

namespace ZalveTec.Utils
{
    public class CBMouseInput : MonoBehaviour
    {
        private static CBMouseInput instance;

        [Header("Debug info"), SerializeField, ReadOnly]
        private bool doubleClick;

        [SerializeField, ReadOnly]
        private bool singleClick;

        [SerializeField, ReadOnly]
        private CBMouseInputState state;

        [SerializeField, ReadOnly]
        private int timesUp;

        [SerializeField, ReadOnly]
        private float timeSinceLastButtonDown;

        [Header("Settings"), SerializeField]
        private float doubleClickThreshold = 0.2f;

        /// <summary>
        /// Static and shared with the getters. It stops a second UpdateInput in the same frame from
        /// counting the same button event twice.
        /// </summary>
        private static bool updateNeeded = true;

        public static bool GetMouseButton(MouseButtonsEnum button)
        {
            return UnityEngine.Input.GetMouseButton((int) button);
        }

        public static bool GetMouseButtonUp(MouseButtonsEnum button)
        {
            return UnityEngine.Input.GetMouseButtonUp((int) button);
        }

        public static bool GetMouseButtonDown(MouseButtonsEnum button)
        {
            return UnityEngine.Input.GetMouseButtonDown((int) button);
        }

        public static bool GetScrollUp()
        {
            return UnityEngine.Input.mouseScrollDelta.y > 0;
        }

        public static bool GetScrollDown()
        {
            return UnityEngine.Input.mouseScrollDelta.y < 0;
        }

        /// <summary>
        /// Returns false when no instance exists. Without an instance, no state is tracked.
        /// </summary>
        public static bool GetSingleClick()
        {
            if (instance != null)
            {
                UpdateInput();

                return instance.singleClick;
            }

            return false;
        }

        public static bool GetDoubleClick()
        {
            if (instance != null)
            {
                UpdateInput();

                return instance.doubleClick;
            }

            return false;
        }

        /// <summary>
        /// Here is a worked case with a threshold of 0.2s. A down moves the machine to
        /// WaitForDoubleClick. In later frames an up counts 1, then a down counts 2 and an up
        /// counts 3. At 0.2s the count is at least 2, so it is a double click. If there is only a
        /// down and an up, the count is 1, WaitForSingleClick is entered, and singleClick is set on
        /// the next update.
        /// </summary>
        private static void UpdateInput()
        {
            if (updateNeeded)
            {
                updateNeeded = false;

                switch (instance.state)
                {
                    case CBMouseInputState.WaitForButtonDown:
                        if (GetMouseButtonDown(MouseButtonsEnum.Left))
                        {
                            instance.timesUp                  = 0;
                            instance.timeSinceLastButtonDown = Time.realtimeSinceStartup;
                            instance.state                    = CBMouseInputState.WaitForDoubleClick;
                        }

                        break;
                    case CBMouseInputState.WaitForDoubleClick:
                        // The first down was handled in the previous state on an earlier frame, so
                        // it is not counted here.
                        if (GetMouseButtonUp(MouseButtonsEnum.Left) || GetMouseButtonDown(MouseButtonsEnum.Left))
                            instance.timesUp++;

                        // The window is measured from the first press. The outcome is decided only
                        // once the window closes, so a double click is reported at least the
                        // threshold time after the first press.
                        if (Time.realtimeSinceStartup - instance.timeSinceLastButtonDown >= instance.doubleClickThreshold)
                        {
                            if (instance.timesUp >= 2)
                            {
                                instance.doubleClick = true;
                                instance.state       = CBMouseInputState.WaitForButtonDown;
                            }
                            else
                            {
                                instance.state = CBMouseInputState.WaitForSingleClick;
                            }
                        }

                        break;
                    case CBMouseInputState.WaitForSingleClick:
                        // A count of zero means the button is still held since the first down. In
                        // that case the single click waits for its release.
                        if (instance.timesUp != 0 || GetMouseButtonUp(MouseButtonsEnum.Left))
                        {
                            instance.singleClick = true;
                            instance.state       = CBMouseInputState.WaitForButtonDown;
                        }

                        break;
                }
            }
        }

        // Awake is called when the script instance is being loaded.
        private void Awake()
        {
            if (instance == null)
                instance = this;
            else if (instance != this)
                Destroy(this);
        }

        private void Update()
        {
            UpdateInput();
        }

        private void LateUpdate()
        {
            // Clearing here, after every Update, limits each click flag to one frame. Re-arming
            // updateNeeded lets the next frame advance the state machine.
            singleClick  = false;
            doubleClick  = false;
            updateNeeded = true;
        }
    }
}
