using UnityEngine;
using System.Collections.Generic;

namespace ZalveTec.Larry
{
    /// <summary>
    /// Character animator.
    /// </summary>
	public abstract class CharacterAnimator : MonoBehaviour
	{
        /// <summary>
        /// The animation started delegate.
        /// </summary>
		public delegate void CharacterAnimationStartedDelegate(CharacterAnimationReference animationRef, ActiveCharacterAnimation activeAnimation);
        /// <summary>
        /// The animation stopped delegate.
        /// </summary>
		public delegate void CharacterAnimationStoppedDelegate(CharacterAnimationReference animationRef);

        /// <summary>
        /// The active animations.
        /// </summary>
        protected Dictionary <string, ActiveCharacterAnimation> activeAnimations;

        /// <summary>
        /// Occurs when animation started event.
        /// </summary>
		public event CharacterAnimationStartedDelegate AnimationStartedEvent;
        /// <summary>
        /// Occurs when animation stopped event.
        /// </summary>
		public event CharacterAnimationStoppedDelegate AnimationStoppedEvent;

        /// <summary>
        /// Enable this instance.
        /// </summary>
		public abstract void Enable();
        /// <summary>
        /// Disable this instance.
        /// </summary>
        public abstract void Disable();        
        
        /// <summary>
        /// Gets the renderer.
        /// </summary>
        /// <returns>The renderer.</returns>
		public abstract Renderer GetRenderer();
        /// <summary>
        /// Gets the bounds.
        /// </summary>
        /// <returns>The bounds.</returns>
        public abstract Bounds GetBounds();

        /// <summary>
        /// Starts the animation.
        /// </summary>
        /// <returns>The animation.</returns>
        /// <param name="animationRef">Animation reference.</param>
        /// <param name="parameter">Parameter.</param>
		protected abstract ActiveCharacterAnimation startAnimation(CharacterAnimationReference animationRef, CharacterAnimationParameter parameter);
        /// <summary>
        /// Stops the animation.
        /// </summary>
        /// <param name="animationRef">Animation reference.</param>
        /// <param name="parameter">Parameter.</param>
        protected abstract void stopAnimation(CharacterAnimationReference animationRef, CharacterAnimationParameter parameter);


        private void addAnimation(CharacterAnimationReference animationRef, ActiveCharacterAnimation activeAnimation)
		{
			// The dictionary is created lazily here, and also on remove and lookup, so a subclass
			// may read activeAnimations before any animation has started.
			if (activeAnimations == null)
			{
				activeAnimations = new Dictionary<string, ActiveCharacterAnimation>();
			}
			// Add throws on a duplicate identifier; TryStartAnimation prevents this by checking
			// IsAnimationRunning first.
			activeAnimations.Add(animationRef.Identifier, activeAnimation);
		}

        private void removeAnimation(CharacterAnimationReference animationRef)
		{
			if (activeAnimations == null)
			{
				activeAnimations = new Dictionary<string, ActiveCharacterAnimation>();
			}
			activeAnimations.Remove(animationRef.Identifier);
        }

        /// <summary>
        /// Determines whether an animation is running the specified animation reference.
        /// </summary>
        /// <returns><c>true</c> if this instance is animation running the specified animationRef; otherwise, <c>false</c>.</returns>
        /// <param name="animationRef">Animation reference.</param>
        public bool IsAnimationRunning(CharacterAnimationReference animationRef)
		{
			ActiveCharacterAnimation activeAnimation;
			return IsAnimationRunning(animationRef, out activeAnimation);
		}

        /// <summary>
        /// Determines whether an animation is running the specified animationRef activeAnimation.
        /// </summary>
        /// <returns><c>true</c> if this instance is animation running the specified animationRef activeAnimation; otherwise, <c>false</c>.</returns>
        /// <param name="animationRef">Animation reference.</param>
        /// <param name="activeAnimation">Active animation.</param>
        public bool IsAnimationRunning(CharacterAnimationReference animationRef, out ActiveCharacterAnimation activeAnimation)
		{
            if (activeAnimations == null)
            {
                activeAnimations = new Dictionary<string, ActiveCharacterAnimation>();
            }

            return activeAnimations.TryGetValue(animationRef.Identifier, out activeAnimation);
		}

        /// <summary>
        /// Tries to start animation.
        /// </summary>
        /// <returns><c>true</c>, if start animation was tryed, <c>false</c> otherwise.</returns>
        /// <param name="animationRef">Animation reference.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="activeAnimation">Active animation.</param>
        public bool TryStartAnimation(CharacterAnimationReference animationRef, CharacterAnimationParameter parameter, out ActiveCharacterAnimation activeAnimation)
		{
			activeAnimation = null;
            // An animation that is already running is not restarted; its existing instance is
            // returned and no started event fires.
            if (!IsAnimationRunning(animationRef, out activeAnimation))
			{
				activeAnimation = startAnimation(animationRef, parameter);
				// A null result from startAnimation means the animation could not start, so it is
				// not recorded and no event is raised.
				if (activeAnimation != null)
				{
					addAnimation(animationRef, activeAnimation);

					throwAnimationStartedEvent(animationRef, activeAnimation);
				}
			}

			// Returns true both for a fresh start and for an animation that was already running.
			return activeAnimation != null;
		}

        /// <summary>
        /// Tries to stop animation.
        /// </summary>
        /// <returns><c>true</c>, if stop animation was tryed, <c>false</c> otherwise.</returns>
        /// <param name="animationRef">Animation reference.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="activeAnimation">Active animation.</param>
        public bool TryStopAnimation(CharacterAnimationReference animationRef, CharacterAnimationParameter parameter, out ActiveCharacterAnimation activeAnimation)
		{
			// Stopping an animation that is not running does nothing and returns false.
			if (IsAnimationRunning(animationRef, out activeAnimation))
			{
				stopAnimation(animationRef, parameter);

				// The entry is removed only after the subclass has stopped the animation, so
				// stopAnimation still sees it as active.
				removeAnimation(animationRef);

				throwAnimationStoppedEvent(animationRef);
			}

			// activeAnimation holds the stopped instance, so a successful stop returns true even
			// though the entry has been removed.
			return activeAnimation != null;
		}

		private void throwAnimationStartedEvent(CharacterAnimationReference animationRef, ActiveCharacterAnimation activeAnimation)
		{
			if (AnimationStartedEvent != null)
			{
				AnimationStartedEvent(animationRef, activeAnimation);
			}
		}

		private void throwAnimationStoppedEvent(CharacterAnimationReference animationRef)
		{
			if (AnimationStoppedEvent != null)
			{
				AnimationStoppedEvent(animationRef);
			}
		}

	}
}
