/*
 * One inspector row pairing a name with a ScreenPosition; ScreenInfo keys its position dictionary
 * by this name for GetPosition, and both values can be changed after construction.
 */
using ZalveTec.Databases;
using UnityEngine;

namespace ZalveTec.Larry
{
  [System.Serializable]
  public class ScreenInfoPositionListEntry
  {
    [SerializeField] private string positionName = default;
    [SerializeField] private ScreenPosition position = default;

    public string PositionName { get { return positionName; } set { positionName = value; } }
    public ScreenPosition Position { get { return position; } set { position = value; } }

    public ScreenInfoPositionListEntry (string name)
    {
      positionName = name;
    }
  }
}
