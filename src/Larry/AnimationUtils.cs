/*
 * Declares serializable structs that name a character animation, tie it to an outfit entry from
 * the outfit database, and carry playback options. It also declares enums for animation event
 * kinds and animator controller kinds.
 */
using ZalveTec.Databases;
using ZalveTec.References;
using ZalveTec.Services;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Larry
{
  public enum CharacterAnimationEventType
  {
    Sound,
  }

  [System.Serializable]
  public struct CharacterAnimationReference
  {
    /// <summary>
    /// Hidden from the inspector; only Identifier is edited there.
    /// </summary>
    [HideInInspector] public string Name;
    public string Identifier;
  }

  [System.Serializable]
  public struct CharacterOutfitAnimationReference
  {
    [CBDatabaseRefType(typeof(CharacterOutfitDatabase))] public CBDatabaseRef Outfit;
    public CharacterAnimationReference Animation;
  }

  [System.Serializable]
  public struct CharacterAnimationParameter
  {
    public bool MirrorX;
    public bool MirrorY;
    /// <summary>
    /// Turns on the use of MixDuration instead of the default mix time.
    /// </summary>
    public bool OverrideMixDuration;
    public float MixDuration;
  }

  public enum AnimatorControllerTypeEnum
  {
    None,
    Spine,
    Unity,
    Mirrored
  }
}
