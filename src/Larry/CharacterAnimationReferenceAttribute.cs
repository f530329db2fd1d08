using UnityEngine;

namespace ZalveTec.Larry
{
    /// <summary>
    /// Lets the Inspector pick an animation from the CharacterAnimator found in another field.
    /// </summary>
    public class CharacterAnimationReferenceAttribute : PropertyAttribute
    {
        public readonly bool useAnimationFilterProperty;
        /// <summary>
        /// Names the field that holds the animator, not the animator itself.
        /// </summary>
        public readonly string animatorField = string.Empty;
        public readonly string animationFilterProperty = string.Empty;

        /// <summary>
        /// Set up the character animation reference using a field name (on another object) to retrieve the CharacterAnimator instance
        /// </summary>
        public CharacterAnimationReferenceAttribute(string animatorField, bool useAnimationFilterProperty = false, string animationFilterProperty = "")
        {
            this.animatorField = animatorField;
            // When true, animationFilterProperty names a property whose value narrows the list of
            // animations.
            this.useAnimationFilterProperty = useAnimationFilterProperty;
            this.animationFilterProperty = animationFilterProperty;
        }
    }

}
