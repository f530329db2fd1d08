/*
 * Event payload carrying a two-dimensional axis value plus the horizontal and vertical directions
 * taken from its signs.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZalveTec.InputModule
{
    public class AxisInputEventData:BaseEventData
    {
        public readonly Vector2 direction;
        public readonly HorizontalSwipeDirection horizontalDirection;
        public readonly VerticalSwipeDirection verticalDirection;

        public AxisInputEventData(EventSystem eventSystem, Vector2 direction)
            : base(eventSystem)
        {
            this.direction = direction;
            // A zero component leaves that direction field at its enum's zero value, while for
            // (0.3, -1) horizontal becomes Right and vertical Down.
            if ( Mathf.Abs ( this.direction.x ) > 0 ) {
                horizontalDirection = this.direction.x > 0 ? HorizontalSwipeDirection.Right : HorizontalSwipeDirection.Left;
            }
            
            if ( Mathf.Abs(this.direction.y) > 0 ) {
				verticalDirection = this.direction.y < 0 ? VerticalSwipeDirection.Down : VerticalSwipeDirection.Up;
            }
        }
    }
}
