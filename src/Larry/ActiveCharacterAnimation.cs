/*
 * Abstract base for one running character animation. It keeps the reference to the animation it
 * plays and leaves the playback range, the current position, the time scale and completion to
 * subclasses. Subclasses report progress through two events, and each event passes along the
 * stored reference so listeners can tell which animation fired.
 */
using System;
using System.Collections.ObjectModel;

namespace ZalveTec.Larry
{
    [Serializable]
    public abstract class ActiveCharacterAnimation
    {
        public delegate void CharacterAnimationCompletedDelegate(CharacterAnimationReference animationRef);
        public delegate void CharacterAnimationEventDelegate(CharacterAnimationReference animationRef, CharacterAnimationEvent eventRef);

        public event CharacterAnimationCompletedDelegate AnimationCompletedEvent;
        public event CharacterAnimationEventDelegate AnimationEventOccuredEvent;

        /// <summary>
        /// Set only by the constructor and never replaced, so every event from this instance
        /// carries the same reference.
        /// </summary>
        private CharacterAnimationReference animationReference;

        public CharacterAnimationReference AnimationReference
        {
            get { return this.animationReference; }
        }

        public abstract float AnimationStart { get; set; }
        public abstract float AnimationEnd { get; set; }
        public abstract float AnimationCurrent { get; set; }
        public abstract float AnimationTimeScale { get; set; }
        public abstract bool IsCompleted { get; }

        protected ActiveCharacterAnimation(CharacterAnimationReference animationReference)
        {
            this.animationReference = animationReference;
        }

        /// <summary>
        /// Empty by default; a subclass overrides it to compare its playback position against the
        /// given timed events and raise AnimationEventOccuredEvent for each one reached.
        /// </summary>
        public virtual void CheckEvents(ReadOnlyCollection<CharacterAnimationEvent> events)
        {
        }

        /// <summary>
        /// Raises the event only when at least one handler is subscribed; without the null check,
        /// raising an event that has no handlers would throw a NullReferenceException.
        /// </summary>
        protected void throwAnimationCompletedEvent()
        {
            if (this.AnimationCompletedEvent != null)
            {
                this.AnimationCompletedEvent(this.animationReference);
            }
        }

        /// <summary>
        /// Same null-guarded pattern as throwAnimationCompletedEvent, passing the triggering event
        /// along with the reference.
        /// </summary>
        protected void throwAnimationEventOccuredEvent(CharacterAnimationEvent animationEvent)
        {
            if (this.AnimationEventOccuredEvent != null)
            {
                this.AnimationEventOccuredEvent(this.animationReference, animationEvent);
            }
        }
    }
}
