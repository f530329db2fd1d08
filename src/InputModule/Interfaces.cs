/*
 * Declares event-system handler interfaces for area entry and exit, axis input and swipes, so
 * ExecuteEvents can deliver these events to components.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZalveTec.InputModule
{
  public interface ICBAreaEventHandler : IEventSystemHandler
  {
    void OnEnteredArea(BaseEventData eventData);
    void OnExitArea(BaseEventData eventData);
  }

  public interface ICBAxisInputHandler : IEventSystemHandler
  {
    void OnAxisInput(AxisInputEventData data);
  }

  public interface ICBSwipeEventHandler : IEventSystemHandler
  {
    /// <summary>
    /// Swipes reach this through ExecuteEvents.ExecuteHierarchy, starting at the pressed object and
    /// moving up through its parents.
    /// </summary>
    void OnSwipe(SwipeEventData data);
  }
}
