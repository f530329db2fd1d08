/*
 * Declares serializable structs that name a character stance and pair it with an outfit database
 * entry.
 */
using ZalveTec.Databases;
using ZalveTec.References;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Larry
{
  [System.Serializable]
  public struct CharacterStanceReference
  {
    /// <summary>
    /// Hidden from the inspector, like the animation reference's Name.
    /// </summary>
    [HideInInspector] public string Name;
    public string Identifier;
  }

  [System.Serializable]
  public struct CharacterOutfitStanceReference
  {
    [CBDatabaseRefType(typeof(CharacterOutfitDatabase))] public CBDatabaseRef Outfit;
    /// <summary>
    /// The stance attribute is given the name "stanceCollection".
    /// </summary>
    [CharacterStanceReferenceAttribute("stanceCollection")] public CharacterStanceReference Stance;
  }
}
