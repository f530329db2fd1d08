/*
 * Names the left, right and middle mouse buttons.
 */
using InControl;
using UnityEngine;

namespace ZalveTec.Utils
{
  public enum MouseButtonsEnum
  {
    Left,
    Right,
    Middle
  }
}
