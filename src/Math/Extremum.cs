/*
 * Names the two kinds of extremum, Peak and Bottom.
 */
using ZalveTec.Variables;

namespace ZalveTec.Math
{
  public enum Extremum
  {
    Peak,
    Bottom
  }
}
