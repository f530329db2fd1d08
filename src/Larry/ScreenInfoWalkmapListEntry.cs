/*
 * One inspector row pairing a name with a WalkmapComponent; ScreenInfo keys its walkmap dictionary
 * by this name for GetWalkmap, and both values can be changed after construction.
 */
using ZalveTec.Databases;
using UnityEngine;

namespace ZalveTec.Larry
{
  [System.Serializable]
  public class ScreenInfoWalkmapListEntry
  {
    [SerializeField] private string walkmapName = default;
    [SerializeField] private WalkmapComponent walkmap = default;

    public string WalkmapName { get { return walkmapName; } set { walkmapName = value; } }
    public WalkmapComponent Walkmap { get { return walkmap; } set { walkmap = value; } }

    public ScreenInfoWalkmapListEntry (string name)
    {
      walkmapName = name;
    }
  }
}
