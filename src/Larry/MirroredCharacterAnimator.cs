/*
 * Forwards animation requests to another animator. Each configured entry maps its own identifier
 * to a target animation reference plus X and Y mirror flags, and the flags are copied into the
 * parameter before the target starts the animation. Enable, Disable, renderer and bounds queries
 * go straight to the target, so it must be assigned before any of them is called.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.Larry
{
    /// <summary>
    /// Mirrored character animator.
    /// </summary>
	public class MirroredCharacterAnimator : CharacterAnimator
	{
        /// <summary>
        /// The animator.
        /// </summary>
        [Header("Reference")]
        [SerializeField]
        private CharacterAnimator mirroredAnimator;

        /// <summary>
        /// The animations.
        /// </summary>
        [Header("Animations")]
        [SerializeField]
        private List<MirroredCharacterAnimation> animations;

        private Dictionary<string, MirroredCharacterAnimation> animationDict;
        
        private void Awake()
		{
			animationDict = new Dictionary<string, MirroredCharacterAnimation>();
			foreach(MirroredCharacterAnimation animation in animations)
			{
				// Only the first entry with a given identifier is kept; later duplicates are
				// dropped silently.
				if (!animationDict.ContainsKey(animation.Identifier))
				{
					animationDict.Add(animation.Identifier, animation);
				}
			}
		}
		
		public override void Enable()
		{
			mirroredAnimator.Enable();
		}
		
		public override void Disable()
		{
			mirroredAnimator.Disable();
		}
		
		protected override ActiveCharacterAnimation startAnimation(CharacterAnimationReference animationRef, CharacterAnimationParameter parameter)
		{
			MirroredCharacterAnimation animation = null;
			if (animationDict.TryGetValue(animationRef.Identifier, out animation) && mirroredAnimator != null)
			{
				parameter.MirrorX = animation.MirrorX;
				parameter.MirrorY = animation.MirrorY;
				ActiveCharacterAnimation activeAnimation;
				// If the target already runs that animation, this call succeeds and hands back the
				// existing instance without restarting it.
				if(mirroredAnimator.TryStartAnimation(animation.MirrorAnimation, parameter, out activeAnimation))
                {
                    // The same active animation object is now held both by the target and, through
                    // the base class, by this animator.
                    return activeAnimation;
                }
			}
			
			// Returns null for an unknown identifier, a missing target or a refused start, so the
			// base class records nothing.
			return null;
		}
		
		protected override void stopAnimation(CharacterAnimationReference animationRef, CharacterAnimationParameter parameter)
		{
			MirroredCharacterAnimation animation = null;			
			if (animationDict.TryGetValue(animationRef.Identifier, out animation) && mirroredAnimator != null)
			{
				ActiveCharacterAnimation activeAnimation;
				mirroredAnimator.TryStopAnimation(animation.MirrorAnimation, parameter, out activeAnimation);
			}
		}
		
		public override Renderer GetRenderer()
		{
			return mirroredAnimator.GetRenderer();
		}

        public override Bounds GetBounds()
        {
            return mirroredAnimator.GetBounds();
        }
    }
}
