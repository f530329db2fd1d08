/*
 * Adapters that let ExecuteEvents deliver the custom swipe, axis, area-enter and area-exit
 * callbacks to components that implement the matching handler interfaces.
 */
using UnityEngine.EventSystems;

namespace ZalveTec.InputModule
{
    public static class CBEventHandler
    {
        public static readonly ExecuteEvents.EventFunction<ICBSwipeEventHandler> swipeHandler = executeSwipe;
        public static readonly ExecuteEvents.EventFunction<ICBAxisInputHandler> axisInputHandler = executeScroll;
        public static readonly ExecuteEvents.EventFunction<ICBAreaEventHandler> areaEnterHandler = executeAreaEnter;
        public static readonly ExecuteEvents.EventFunction<ICBAreaEventHandler> areaExitHandler = executeAreaExit;

        static void executeSwipe ( ICBSwipeEventHandler handler, BaseEventData eventData )
        {
            // ValidateEventData casts the generic event data to the expected type and throws if it
            // is some other type, so senders must pass a SwipeEventData here.
            handler.OnSwipe ( ExecuteEvents.ValidateEventData<SwipeEventData> ( eventData ) );
        }

        static void executeScroll ( ICBAxisInputHandler handler, BaseEventData eventData )
        {
            handler.OnAxisInput ( ExecuteEvents.ValidateEventData<AxisInputEventData> ( eventData ) );
        }

        static void executeAreaEnter ( ICBAreaEventHandler handler, BaseEventData data )
        {
            // The area callbacks receive the base event data unchanged, so any event data type
            // works for them.
            handler.OnEnteredArea ( data );
        }

        static void executeAreaExit ( ICBAreaEventHandler handler, BaseEventData data )
        {
            handler.OnExitArea ( data );
        }
    }
}
