/*
 * One inspector row pairing a name with TintmapData; ScreenInfo keys its tintmap dictionary by
 * this name for GetTintmap, and both values can be changed after construction.
 */
using ZalveTec.Databases;
using UnityEngine;

namespace ZalveTec.Larry
{
  [System.Serializable]
  public class ScreenInfoTintmapListEntry
  {
    [SerializeField] private string tintmapName = default;
    [SerializeField] private TintmapData tintmap = default;

    public string TintmapName { get { return tintmapName; } set { tintmapName = value; } }
    public TintmapData Tintmap { get { return tintmap; } set { tintmap = value; } }

    public ScreenInfoTintmapListEntry (string name)
    {
      tintmapName = name;
    }
  }
}
