/*
 * Declares the four states of a visibility controller, including the two fades, and the two target
 * states, Show and Hide.
 */
namespace ZalveTec.Utils
{
  public enum VisibilityControllerStateEnum
  {
    Shown,
    Hidden,
    FadingIn,
    FadingOut
  }

  public enum VisibilityStateEnum
  {
    Show,
    Hide
  }
}
