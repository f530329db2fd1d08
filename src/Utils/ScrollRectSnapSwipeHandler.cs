/*
 * Turns swipe events into page changes on the ScrollRectSnap on the same GameObject. Awake caches
 * that component. OnSwipe ignores swipes while it is scrolling and otherwise reads only the swipe
 * direction on the snap's scroll axis.
 */
using ZalveTec.InputModule;
using UnityEngine;

namespace ZalveTec.Utils {
    [RequireComponent(typeof(ScrollRectSnap))]
    public class ScrollRectSnapSwipeHandler : MonoBehaviour, ICBSwipeEventHandler {

        [Header("RunTime Data")]
        private ScrollRectSnap cachedScrollRectSnap;

        #region  MonoBehaviour
        /// <summary>
        /// RequireComponent makes sure a ScrollRectSnap is present. OnSwipe depends on this cache
        /// being set first.
        /// </summary>
        void Awake() {
            cachedScrollRectSnap = gameObject.GetComponent<ScrollRectSnap>();
        }
        #endregion

        /// <summary>
        /// A swipe that only has a direction on the other axis reaches a process method as None and
        /// changes nothing.
        /// </summary>
        public void OnSwipe(SwipeEventData data) {
            if (!cachedScrollRectSnap.IsScrolling) {
                switch (cachedScrollRectSnap.Direction) {
                case ScrollRectSnap.ScrollDirection.Horizontal:
                    processHorizontalSwipe(data.HorizontalSwipeDirection);
                    break;
                case ScrollRectSnap.ScrollDirection.Vertical:
                    processVerticalSwipe(data.VerticalSwipeDirection);
                    break;
                }
            }
        }

        /// <summary>
        /// Left goes to the previous page and Right to the next, the reverse of the axis handler's
        /// mapping.
        /// </summary>
        private void processHorizontalSwipe(HorizontalSwipeDirection direction) {
            switch (direction) {
            case HorizontalSwipeDirection.Left:
                cachedScrollRectSnap.PreviousPage();
                break;
            case HorizontalSwipeDirection.Right:
                cachedScrollRectSnap.NextPage();
                break;
            }
        }

        /// <summary>
        /// Up goes to the previous page and Down to the next. Any other value leaves the page
        /// unchanged.
        /// </summary>
        private void processVerticalSwipe(VerticalSwipeDirection direction) {
            switch (direction) {
            case VerticalSwipeDirection.Up:
                cachedScrollRectSnap.PreviousPage();
                break;
            case VerticalSwipeDirection.Down:
                cachedScrollRectSnap.NextPage();
                break;
            }
        }
    }
}
