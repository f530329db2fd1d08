using UnityEngine;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
    /// <summary>
    /// Marker attribute with no members; any drawing or validation keyed on it happens in code that
    /// reads the attribute.
    /// </summary>
    public class CharacterOutfitAttribute : PropertyAttribute { }
}
