/*
 * Turns axis input into page changes on the ScrollRectSnap on the same GameObject. Awake caches
 * that component. Each OnAxisInput call is ignored while the component is scrolling. Otherwise the
 * input vector is reduced to a horizontal and a vertical direction. Only the direction on the
 * snap's scroll axis is acted on.
 */
using ZalveTec.InputModule;
using UnityEngine;

namespace ZalveTec.Utils {
    [RequireComponent(typeof(ScrollRectSnap))]
    public class ScrollRectSnapScrollHandler : MonoBehaviour, ICBAxisInputHandler {

        [Header("RunTime Data")]
        private ScrollRectSnap cachedScrollRectSnap;

        #region  MonoBehaviour
        /// <summary>
        /// RequireComponent makes sure a ScrollRectSnap is present. OnAxisInput depends on this
        /// cache, so it must not run before Awake.
        /// </summary>
        void Awake() {
            cachedScrollRectSnap = gameObject.GetComponent<ScrollRectSnap>();
        }
        #endregion

        public void OnAxisInput(AxisInputEventData data) {
            HorizontalSwipeDirection hDir;
            VerticalSwipeDirection vDir;
            // Skipping input during a scroll keeps one held axis from moving several pages while
            // the snap animation runs. If the snap direction matches neither case, the input does
            // nothing.
            if (!cachedScrollRectSnap.IsScrolling && getScrollDirections(data.direction, out hDir, out vDir)) {
                switch (cachedScrollRectSnap.Direction) {
                case ScrollRectSnap.ScrollDirection.Horizontal:
                    processHorizontalScroll(hDir);
                    break;
                case ScrollRectSnap.ScrollDirection.Vertical:
                    processVerticalScroll(vDir);
                    break;
                }
            }
        }

        /// <summary>
        /// Each axis has a dead zone of 0.3 in absolute value. For example, (0.5, -0.2) gives Right
        /// and None and returns true. (0.2, 0.1) gives None and None and returns false. Exactly 0.3
        /// still counts as None.
        /// </summary>
        private bool getScrollDirections(Vector2 inputDirection, out HorizontalSwipeDirection hDirection, out VerticalSwipeDirection vDirection) {
            hDirection = HorizontalSwipeDirection.None;
            vDirection = VerticalSwipeDirection.None;

            if (Mathf.Abs(inputDirection.x) > 0.3f) {
                hDirection = inputDirection.x > 0f ? HorizontalSwipeDirection.Right : HorizontalSwipeDirection.Left;
            }

            if (Mathf.Abs(inputDirection.y) > 0.3f) {
                // Negative y maps to Down and positive y to Up.
                vDirection = inputDirection.y < 0f ? VerticalSwipeDirection.Down : VerticalSwipeDirection.Up;
            }

            // The method returns true when either axis passes the dead zone. In horizontal mode a
            // purely vertical push still gets here, but processHorizontalScroll then receives None
            // and does nothing.
            return hDirection != HorizontalSwipeDirection.None || vDirection != VerticalSwipeDirection.None;
        }

        /// <summary>
        /// Left moves to the next page and Right to the previous one, the opposite of the mapping
        /// in ScrollRectSnapSwipeHandler. None and any other value are ignored.
        /// </summary>
        private void processHorizontalScroll(HorizontalSwipeDirection direction) {
            switch (direction) {
            case HorizontalSwipeDirection.Left:
                cachedScrollRectSnap.NextPage();
                break;
            case HorizontalSwipeDirection.Right:
                cachedScrollRectSnap.PreviousPage();
                break;
            }
        }

        /// <summary>
        /// Up moves to the next page and Down to the previous one. None is ignored.
        /// </summary>
        private void processVerticalScroll(VerticalSwipeDirection direction) {
            switch (direction) {
            case VerticalSwipeDirection.Up:
                cachedScrollRectSnap.NextPage();
                break;
            case VerticalSwipeDirection.Down:
                cachedScrollRectSnap.PreviousPage();
                break;
            }
        }
    }
}
