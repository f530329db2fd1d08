/*
 * One inspector row pairing a name with a ScreenBoundsComponent; ScreenInfo keys its bounds
 * dictionary by this name, which is fixed at construction while the bounds can be reassigned.
 */
using ZalveTec.Databases;
using UnityEngine;

namespace ZalveTec.Larry
{
  [System.Serializable]
  public class ScreenInfoBoundsListEntry
  {
    [SerializeField] private string boundsName = default;
    [SerializeField] private ScreenBoundsComponent bounds = default;

    public string BoundsName { get { return boundsName; } }
    public ScreenBoundsComponent Bounds { get { return bounds; } set { bounds = value; } }

    public ScreenInfoBoundsListEntry (string name)
    {
      boundsName = name;
    }
  }
}
