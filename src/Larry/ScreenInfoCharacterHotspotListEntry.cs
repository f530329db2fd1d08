/*
 * One inspector row linking a character from the characters database to a hotspot; ScreenInfo keys
 * it by the character's key id, read through CharacterID.
 */
using ZalveTec.Databases;
using UnityEngine;

namespace ZalveTec.Larry
{
  [System.Serializable]
  public class ScreenInfoCharacterHotspotListEntry
  {
    [SerializeField][CBDatabaseRefType(typeof(CharactersDatabase))] private CBDatabaseRef character = default;
    [SerializeField] private HotspotComponent hotspotComponent = default;

    public string CharacterID { get { return character.KeyId; } }
    public HotspotComponent Hotspot { get { return hotspotComponent; } }
  }
}
