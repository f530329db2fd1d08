/*
 * Serializable inspector data that ties emotions and idle behaviour to an animator and one of its
 * animations. The attributes on the fields are configured to write an "animationFilter" string,
 * such as the emotion name followed by the existing filter, or "Idle Special" for idle entries.
 */
using System;

using UnityEngine;

using ZalveTec.AI;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
    [Serializable]
    public class CharacterEmotionReference
    {
        [HideInInspector]
        public String Name;
        public String Identifier = string.Empty;

        /// <summary>
        /// A single shared static instance. Its fields are public and mutable, so an edit made
        /// through this instance is seen by every user of it.
        /// </summary>
        public static CharacterEmotionReference emptyRef = new CharacterEmotionReference();
    }

    [Serializable]
    public class CharacterEmotion
    {
        public String Name;
        [UniqueIdentifier]
        public string Identifier;
    }

    [Serializable]
    public class CharacterEmotionAnimation
    {
        [CharacterEmotionReference("outfit")]
        public CharacterEmotionReference Emotion;
        [Space]
        [SerializeField, SetStringPropertyModifier("animationFilter", "{0} {1}", "Emotion.Name", "animationFilter"), ExecutePropertyModifier]
        public CharacterAnimationData AnimationData;
    }

    [Serializable]
    public class CharacterAnimationData
    {
        public CharacterAnimator Animator;

        [CharacterAnimationReference("Animator", true, "animationFilter")]
        public CharacterAnimationReference AnimationRef;
    }

    [Serializable]
    public class CharacterIdleAnimation
    {
        /// <summary>
        /// Minimum number of seconds between two times this entry becomes eligible in
        /// CharacterAnimations.GetIdleAnimation, measured with Time.time.
        /// </summary>
        [Tooltip("... in seconds")]
        public float Frequency;
        [UniqueIdentifier]
        public string Identifier;
        [SetStringPropertyModifier("animationFilter", "Idle Special"), ExecutePropertyModifier]
        public CharacterAnimationData AnimationData;
        /// <summary>
        /// When true, this entry passes isAnimationPlayable in any context. It also stops
        /// isIdleAnimationPlaying from blocking new idle picks while it runs.
        /// </summary>
        public Boolean PlayableInCutscenes = true;
    }
}
