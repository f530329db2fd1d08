/*
 * Declares the picking anchor, the picking shape, and the space the picking is done in.
 */
using UnityEngine;

namespace ZalveTec.Utils
{
  public enum PickingAnchorTypeEnum
  {
    Transform,
    MousePosition
  }

  public enum PickingModeEnum
  {
    Ray,
    Sphere,
    Overlap
  }

  public enum PickingSpaceEnum
  {
    WorldSpace,
    ScreenSpace,
  }
}
