/*
 * Non-generic serializable subclass of ReorderableList that holds a ScreenInfo's character hotspot
 * rows.
 */
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Larry
{
  [System.Serializable]
  public class ScreenInfoCharacterHotspotList : ReorderableList<ScreenInfoCharacterHotspotListEntry> { }
}
