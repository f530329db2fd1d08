using UnityEngine;

namespace ZalveTec.Utils
{
    /// <summary>
    /// Utility for simpler and more flexible usage of Rift and GearVR touchpad
    /// </summary>
    public class GearVRTouchpad : MonoBehaviour
    {
        /// <summary>
        /// Singleton
        /// </summary>
        private static GearVRTouchpad instance;

        #region Debug Info

        [Header("Debug Info")]
        [SerializeField, ReadOnly] private bool touchpadPressed = false;
        [SerializeField, ReadOnly] private bool touchpadDown = false;
        [SerializeField, ReadOnly] private bool touchpadReleased = false;
        [SerializeField, ReadOnly] private bool touchpadTap = false;
        [SerializeField, ReadOnly] private float timeOnTouchpadDown = 0.0f;
        /// <summary>Position of the pointer variable when the button was pressed down</summary>
        [SerializeField, ReadOnly]
        private Vector3 pointerPositionOnTouchpadDown = Vector3.zero;
        /// <summary>Distance between the last updated position and the position it had when the pointer was pressed down</summary>
        [SerializeField, ReadOnly]
        private Vector3 pointerPositionChangedSinceButtonDown = Vector3.zero;

        #endregion Debug Info

        [Header("Settings")]
        /// <summary>Maximum duration in seconds for a touch to be considered 'tap'</summary>
        public float TapDurationThreshold = 0.3f;
        /// <summary>Distance in pixels for the pointer to be away from the initial tap position to consider it a swipe</summary>
        public float SwipeThreshold = 150.0f;

        /// <summary>
        /// Update the touchpad state only once per frame
        /// </summary>
        private bool updateNeeded = true;

        /// <summary>
        /// True if the button was down when the last update was performed.
        /// </summary>
        [System.Obsolete("Use GetTouchDown() instead.")]
        public static bool IsDown()
        {
            return GetTouchDown();
        }

        /// <summary>
        /// These static getters refresh the state themselves, so a script whose Update runs before
        /// this component's still sees the current frame's input.
        /// </summary>
        public static bool GetTouchDown()
        {
            if(instance != null)
            {
                instance.UpdateInput();
                return instance.touchpadDown;
            }

            return false;
        }

        /// <summary>
        /// True if the button was released when the last update was performed.
        /// </summary>
        [System.Obsolete("Use GetTouchUp() instead.")]
        public static bool IsReleased()
        {
            return GetTouchUp();
        }

        public static bool GetTouchUp()
        {
            if(instance != null)
            {
                instance.UpdateInput();
                return instance.touchpadReleased;
            }

            return false;
        }

        /// <summary>
        /// True if the button was pressed when the last update was performed.
        /// </summary>
        [System.Obsolete("Use GetTouch() instead.")]
        public static bool IsTouched()
        {
            return GetTouch();
        }

        public static bool GetTouch()
        {
            if(instance != null)
            {
                instance.UpdateInput();
                return instance.touchpadPressed;
            }

            return false;
        }

        /// <summary>
        /// True if tap criteria are met.
        /// </summary>
        public static bool Tap()
        {
            if(instance != null)
            {
                instance.UpdateInput();
                // touchpadTap is set only on the release frame, so a tap reports true for that one
                // frame only.
                return instance.touchpadTap && instance.CheckIfTapIsValid();
            }

            return false;
        }

        /// <summary>
        /// Difference between pointer position on last button down and last position recorded.
        /// </summary>
        public static float ScrollXDistance()
        {
            if(instance != null)
            {
                instance.UpdateInput();
                return instance.pointerPositionChangedSinceButtonDown.x;
            }

            return 0.0f;
        }

        /// <summary>
        /// Difference between pointer position on last button down and last position recorded.
        /// </summary>
        public static float ScrollYDistance()
        {
            if(instance != null)
            {
                instance.UpdateInput();
                return instance.pointerPositionChangedSinceButtonDown.y;
            }

            return 0.0f;
        }

        /// <summary>
        /// Difference distance between pointer position on last button down and last position recorded.
        /// Returns false if singleton is not present.
        /// </summary>
        public static bool GetScrollDirection(out Vector2 distance)
        {
            // The out value is zeroed before the instance check, so it is defined even when false
            // is returned.
            distance = new Vector2();
            if(instance != null)
            {
                instance.UpdateInput();
                distance.x = instance.pointerPositionChangedSinceButtonDown.x;
                distance.y = instance.pointerPositionChangedSinceButtonDown.y;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the threshold value that we use in functions checking for swipes up/down/left/right.
        /// </summary>
        public static float GetSwipeThreshold()
        {
            if(instance != null)
            {
                return instance.SwipeThreshold;
            }

            // With no instance this is infinity, so a caller's "distance >= threshold" check never
            // passes.
            return float.PositiveInfinity;
        }

        #region Returns true next update when a swipe was made.

        /// <summary>
        /// True if swiped up.
        /// </summary>
        public static bool SwipeUp()
        {
            if(instance != null)
            {
                instance.UpdateInput();
                return instance.CheckForSwipeUp();
            }

            return false;
        }

        /// <summary>
        /// True if swiped down.
        /// </summary>
        public static bool SwipeDown()
        {
            if(instance != null)
            {
                instance.UpdateInput();
                return instance.CheckForSwipeDown();
            }

            return false;
        }

        /// <summary>
        /// True if swiped left.
        /// </summary>
        public static bool SwipeLeft()
        {
            if(instance != null)
            {
                instance.UpdateInput();
                return instance.CheckForSwipeLeft();
            }

            return false;
        }

        /// <summary>
        /// True if swiped right.
        /// </summary>
        public static bool SwipeRight()
        {
            if(instance != null)
            {
                instance.UpdateInput();
                return instance.CheckForSwipeRight();
            }

            return false;
        }

        #endregion Returns true next update when a swipe was made.

        #region Private methods

        /// <summary>
        /// Runs at most once per frame. The first caller (a getter or Update) computes the state
        /// and later callers reuse it until LateUpdate rearms updateNeeded, so down, release and
        /// tap read the same for every caller in that frame.
        /// </summary>
        private void UpdateInput()
        {
            //recalculate the input per frame only
            if(updateNeeded)
            {
                updateNeeded = false;

                //ensures one-time events don't stay true between frame changes
                touchpadDown = touchpadReleased = touchpadTap = false;

                // The left mouse button is the only input read here.
                bool isMouseButtonDown = UnityEngine.Input.GetMouseButton(0);

                // State changes only on an edge; while the button is held, only the drag delta is
                // refreshed.
                if(isMouseButtonDown != touchpadPressed)
                {
                    if(isMouseButtonDown)   //on button down
                    {
                        timeOnTouchpadDown = Time.time;
                        Vector3 pointer = UnityEngine.Input.mousePosition;
                        pointerPositionOnTouchpadDown = pointer;

                        pointerPositionChangedSinceButtonDown = Vector3.zero;

                        touchpadDown = true;
                    }
                    else    //on button release
                    {
                        // Example: down at 5.00 s and up at 5.25 s gives 0.25, within the default
                        // 0.3, so tap is set. Movement is checked separately in CheckIfTapIsValid.
                        float timeOnDown = Time.time - timeOnTouchpadDown;

                        if(timeOnDown <= TapDurationThreshold)
                        {
                            touchpadTap = true;
                        }

                        touchpadReleased = true;
                    }
                }
                else if(touchpadPressed)
                {
                    // The delta is not recomputed on the release frame or afterwards. After
                    // release it holds the last held frame's value until the next press zeroes it.
                    Vector3 pointer = UnityEngine.Input.mousePosition;
                    // This is start minus current, so moving up or right on screen makes y or x
                    // negative. The swipe checks depend on this sign.
                    pointerPositionChangedSinceButtonDown = pointerPositionOnTouchpadDown - pointer;
                }

                touchpadPressed = isMouseButtonDown;
            }
        }

        /// <summary>
        /// A tap must also stay under SwipeThreshold on both axes. With 150, a move of (40, -20) is
        /// a tap; (200, 10) is not, and may count as a swipe instead.
        /// </summary>
        private bool CheckIfTapIsValid()
        {
            float x = pointerPositionChangedSinceButtonDown.x;
            float y = pointerPositionChangedSinceButtonDown.y;

            return Mathf.Abs(x) < SwipeThreshold && Mathf.Abs(y) < SwipeThreshold;
        }

        /// <summary>
        /// Every swipe check needs touchpadReleased, so a swipe is true only on the release frame.
        /// The dominant axis must be strictly larger, so an exact diagonal (|x| == |y|) is no
        /// swipe. Up means y &lt; 0 because the delta is start minus current.
        /// </summary>
        private bool CheckForSwipeUp()
        {
            float x = pointerPositionChangedSinceButtonDown.x;
            float y = pointerPositionChangedSinceButtonDown.y;

            float xAbs = Mathf.Abs(x);
            float yAbs = Mathf.Abs(y);

            //to be a swipe we require that y-dif is greater than threshold, that y is larger than x, and that y is negative
            return touchpadReleased && xAbs < yAbs && yAbs >= SwipeThreshold && Mathf.Sign(y) < 0.0f;
        }

        private bool CheckForSwipeDown()
        {
            float x = pointerPositionChangedSinceButtonDown.x;
            float y = pointerPositionChangedSinceButtonDown.y;

            float xAbs = Mathf.Abs(x);
            float yAbs = Mathf.Abs(y);

            return touchpadReleased && xAbs < yAbs && yAbs >= SwipeThreshold && Mathf.Sign(y) > 0.0f;
        }

        /// <summary>
        /// Left means x &gt; 0, because the pointer ended at a smaller x than where it started.
        /// </summary>
        private bool CheckForSwipeLeft()
        {
            float x = pointerPositionChangedSinceButtonDown.x;
            float y = pointerPositionChangedSinceButtonDown.y;

            float xAbs = Mathf.Abs(x);
            float yAbs = Mathf.Abs(y);

            return touchpadReleased && xAbs > yAbs && xAbs >= SwipeThreshold && Mathf.Sign(x) > 0.0f;
        }

        private bool CheckForSwipeRight()
        {
            float x = pointerPositionChangedSinceButtonDown.x;
            float y = pointerPositionChangedSinceButtonDown.y;

            float xAbs = Mathf.Abs(x);
            float yAbs = Mathf.Abs(y);

            return touchpadReleased && xAbs > yAbs && xAbs >= SwipeThreshold && Mathf.Sign(x) < 0.0f;
        }

        private void Update()
        {
            // Computing every frame, even when nothing queries, ties the press time and the edges
            // to the frame they happen in.
            UpdateInput();
        }

        private void LateUpdate()
        {
            // This runs after all Update calls, so the next frame's first query recomputes.
            updateNeeded = true;
        }

        private void Awake()
        {
            // Only the first instance registers. A later one removes just this component, and its
            // GameObject stays.
            if(GearVRTouchpad.instance == null)
            {
                GearVRTouchpad.instance = this;
            }
            else if(GearVRTouchpad.instance != this)
            {
                Destroy(this);
            }
        }

        #endregion Private methods
    }
}
