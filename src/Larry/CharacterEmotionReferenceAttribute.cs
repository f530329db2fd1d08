/*
 * Property attribute that stores, unchanged, the name of an outfit field to read alongside the
 * marked field.
 */
using UnityEngine;

namespace ZalveTec.Larry
{
    public class CharacterEmotionReferenceAttribute : PropertyAttribute
    {
        public readonly string outfitField = string.Empty;

        public CharacterEmotionReferenceAttribute(string outfitField)
        {
            this.outfitField = outfitField;
        }
    }
}
