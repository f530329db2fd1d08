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
}
