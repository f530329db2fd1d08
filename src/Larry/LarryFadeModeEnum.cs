/*
 * Declares the two fade modes, Simple and Mask.
 */
using ZalveTec.Input;

namespace ZalveTec.Larry
{
  public enum LarryFadeModeEnum
  {
    Simple,
    Mask,
  }
}
