/*
 * Property attribute that stores, as given, a filter string for the serialized field it marks.
 */
using UnityEngine;

/// <summary>
/// Reference data on a CharacterAnimator
/// </summary>
public class CharacterAnimationDataAttribute : PropertyAttribute
{
    public readonly string FilterString;
    public readonly bool UseFilterProperty;
    public readonly string FilterPropertyName;

    public CharacterAnimationDataAttribute(string filterString)
    {
        FilterString = filterString;
    }
}
