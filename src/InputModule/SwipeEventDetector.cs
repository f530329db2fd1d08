using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZalveTec.InputModule
{
  /// <summary>
  /// None means no horizontal swipe was detected.
  /// </summary>
  public enum HorizontalSwipeDirection
  {
    None,
    Left,
    Right,
  }

  public enum VerticalSwipeDirection
  {
    None,
    Up,
    Down,
  }

  /// <summary>
  /// Turns a drag of the left mouse button into a swipe: when the button goes up at least
  /// minSwipeDistance pixels from where it went down along the longer axis, the swipe in the
  /// pointer's direction goes to the object that was under the pointer at the press (or, with
  /// none, the selected object) and its parents.
  /// </summary>
  public class SwipeEventDetector : MonoBehaviour
  {
    [SerializeField]
    float minSwipeDistance = 100f;

    Vector2 pressPosition;
    GameObject pressedGameObject;

    void Update()
    {
      EventSystem eventSystem = EventSystem.current;
      if (eventSystem == null)
      {
        return;
      }

      if (UnityEngine.Input.GetMouseButtonDown(0))
      {
        pressPosition = UnityEngine.Input.mousePosition;
        pressedGameObject = getPointerGameObject(eventSystem, pressPosition);
      }

      if (UnityEngine.Input.GetMouseButtonUp(0))
      {
        Vector2 delta = (Vector2)UnityEngine.Input.mousePosition - pressPosition;
        HorizontalSwipeDirection horizontal = HorizontalSwipeDirection.None;
        VerticalSwipeDirection vertical = VerticalSwipeDirection.None;
        // Only the longer axis counts, so a diagonal drag swipes along one axis.
        if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y) && Mathf.Abs(delta.x) >= minSwipeDistance)
        {
          horizontal = delta.x > 0f ? HorizontalSwipeDirection.Right : HorizontalSwipeDirection.Left;
        }
        else if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x) && Mathf.Abs(delta.y) >= minSwipeDistance)
        {
          vertical = delta.y > 0f ? VerticalSwipeDirection.Up : VerticalSwipeDirection.Down;
        }

        GameObject target = pressedGameObject != null ? pressedGameObject : eventSystem.currentSelectedGameObject;
        if (target != null && (horizontal != HorizontalSwipeDirection.None || vertical != VerticalSwipeDirection.None))
        {
          ExecuteEvents.ExecuteHierarchy(target, new SwipeEventData(eventSystem, horizontal, vertical), CBEventHandler.swipeHandler);
        }
        pressedGameObject = null;
      }
    }

    static GameObject getPointerGameObject(EventSystem eventSystem, Vector2 position)
    {
      PointerEventData pointerData = new PointerEventData(eventSystem) { position = position };
      List<RaycastResult> results = new List<RaycastResult>();
      eventSystem.RaycastAll(pointerData, results);
      return results.Count > 0 ? results[0].gameObject : null;
    }
  }
}
