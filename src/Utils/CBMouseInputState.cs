/*
 * Lists the states of click detection: waiting for a press, for a double click, or for a single
 * click.
 */
using InControl;
using UnityEngine;

namespace ZalveTec.Utils
{
  public enum CBMouseInputState
  {
    WaitForButtonDown,
    WaitForDoubleClick,
    WaitForSingleClick
  }
}
