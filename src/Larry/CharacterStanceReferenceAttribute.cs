/*
 * Property attribute that stores, unchanged, the name of the field holding a stance collection for
 * the marked field.
 */
using UnityEngine;

namespace ZalveTec.Larry
{
    public class CharacterStanceReferenceAttribute : PropertyAttribute
    {
        public readonly string stanceCollectionField = string.Empty;

        public CharacterStanceReferenceAttribute(string stanceCollectionField)
        {
            this.stanceCollectionField = stanceCollectionField;
        }
    }
}
