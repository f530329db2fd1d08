/*
 * Turns axis input events into single steps of the CBScrollRect on the same GameObject, at most
 * one step per threshold seconds. OnAxisInput checks the elapsed time. It then takes the
 * horizontal or vertical part of the event, depending on the scroll rect's direction, and the
 * matching helper calls Next or Prev.
 */
using UnityEngine;
using ZalveTec.InputModule;

namespace ZalveTec.Larry
{
    [RequireComponent(typeof(CBScrollRect))]
    public class CBScrollRectAxisInputHandler : MonoBehaviour, ICBAxisInputHandler
    {
        [Header("RunTime Data")]
        [ReadOnly] [SerializeField] float lastEventTime;
        CBScrollRect cachedScrollRectSnap;

        [Header("Config")]
        [SerializeField] float threshold = 0.1f;

        void Awake()
        {
            cachedScrollRectSnap = gameObject.GetComponent<CBScrollRect>();
        }

        public void OnAxisInput(AxisInputEventData data)
        {
            // Example with threshold 0.1: after an accepted event at 2.00, an event at 2.05 is
            // dropped and one at 2.10 passes. Dropped events leave lastEventTime unchanged.
            if(threshold <= Time.time - lastEventTime)
            {
                // The timestamp is taken before the direction is examined, so an event with no
                // matching direction still uses up the window.
                lastEventTime = Time.time;

                switch (cachedScrollRectSnap.ScrollDirection)
                {
                    case CBScrollRect.Direction.Horizontal:
                    // Inverse directions are handled exactly like the normal ones here.
                    case CBScrollRect.Direction.InverseHorizontal:
                        processHorizontalScroll(data.horizontalDirection);
                        break;
                    case CBScrollRect.Direction.Vertical:
                    case CBScrollRect.Direction.InverseVertical:
                        processVerticalScroll(data.verticalDirection);
                        break;
                }
            }
        }

        void processHorizontalScroll(HorizontalSwipeDirection direction)
        {
            switch (direction)
            {
                // A swipe to the right steps back and a swipe to the left steps forward.
                case HorizontalSwipeDirection.Right:
                    cachedScrollRectSnap.Prev();
                    break;
                case HorizontalSwipeDirection.Left:
                    cachedScrollRectSnap.Next();
                    break;
            }
        }

        void processVerticalScroll(VerticalSwipeDirection direction)
        {
            switch (direction)
            {
                case VerticalSwipeDirection.Up:
                    cachedScrollRectSnap.Next();
                    break;
                case VerticalSwipeDirection.Down:
                    cachedScrollRectSnap.Prev();
                    break;
            }
        }
    }
}
