/*
 * Pairs an outfit database entry with an emotion, and the emotion attribute is given the name
 * "outfitPrefab".
 */
using ZalveTec.Databases;
using ZalveTec.References;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
  [System.Serializable]
  public struct CharacterOutfitEmotionReference
  {
    [CBDatabaseRefType(typeof(CharacterOutfitDatabase))] public CBDatabaseRef Outfit;
    [CharacterEmotionReferenceAttribute("outfitPrefab")] public CharacterEmotionReference Emotion;
  }
}
