/*
 * Event payload for a swipe, holding its horizontal and vertical directions. The custom swipe
 * dispatcher requires this type and rejects other event data.
 */
using UnityEngine.EventSystems;

namespace ZalveTec.InputModule
{
    public class SwipeEventData : BaseEventData
    {
        public HorizontalSwipeDirection HorizontalSwipeDirection;
        public VerticalSwipeDirection VerticalSwipeDirection;

        public SwipeEventData(EventSystem eventSystem, HorizontalSwipeDirection horizontalSwipe, VerticalSwipeDirection verticalSwipe)
            : base(eventSystem)
        {
            HorizontalSwipeDirection = horizontalSwipe;
            VerticalSwipeDirection = verticalSwipe;
        }
    }
}
