/*
 * Lists the achievement kinds: Count, Bitfield and Simple.
 */
namespace ZalveTec.Services
{
  public enum AchievementTypeEnum
  {
    Count,
    Bitfield,
    Simple
  }

}
