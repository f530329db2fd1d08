/*
 * Controls two Spine skeletons behind a jail peephole: one for the eyes and one for the hatch that
 * covers them. Each eye expression is set by a single non-looping call that returns at once.
 * Blink, eye roll, opening and closing run as coroutines that yield every frame until their track
 * entry completes. Start puts the hatch in its closed pose and subscribes to the action system's
 * skip events, which only toggle isSkipping, and OnDestroy removes those handlers through the same
 * static actionSystem.
 */
using System.Collections;
using ZalveTec.Actions;
using ZalveTec.Expressions;
using ZalveTec.References;
using ZalveTec.Systems;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Assertions;

namespace ZalveTec.Larry
{
    public class Jail_PeepholeAnimationController : MonoBehaviour,
        CBComponent<ActionSystem>
    {
        /// <summary>
        /// Both skeletons play on track 0 only, so each new call replaces whatever that skeleton
        /// was showing.
        /// </summary>
        [SerializeField] private SkeletonAnimation eyesAnimationSkeleton;
        [SerializeField] private SkeletonAnimation peepholeAnimationSkeleton;

        [Header("Eye Animations")]
        [SerializeField, SpineAnimation(dataField = "eyesAnimationSkeleton")] private string eyesBlinkAnimation;
        [SerializeField, SpineAnimation(dataField = "eyesAnimationSkeleton")] private string eyeRollAnimation;
        [SerializeField, SpineAnimation(dataField = "eyesAnimationSkeleton")] private string eyesAngryState;
        [SerializeField, SpineAnimation(dataField = "eyesAnimationSkeleton")] private string eyesAnnoyedState;
        [SerializeField, SpineAnimation(dataField = "eyesAnimationSkeleton")] private string eyesNeutralState;
        [SerializeField, SpineAnimation(dataField = "eyesAnimationSkeleton")] private string eyesScaredState;
        [SerializeField, SpineAnimation(dataField = "eyesAnimationSkeleton")] private string eyesScepticalState;

        [Header("Peephole Animations")]
        [SerializeField, SpineAnimation(dataField = "peepholeAnimationSkeleton")] private string peepholeClosedState;
        [SerializeField, SpineAnimation(dataField = "peepholeAnimationSkeleton")] private string peepholeClosingAnimation;
        [SerializeField, SpineAnimation(dataField = "peepholeAnimationSkeleton")] private string peepholeOpenState;
        [SerializeField, SpineAnimation(dataField = "peepholeAnimationSkeleton")] private string peepholeOpeningAnimation;

        /// <summary>
        /// Static fields are shared by all instances; Start looks them up through SystemManager
        /// only while they are still null, so an earlier RegisterSystem call takes precedence.
        /// </summary>
        private static ExpressionSystem expressionSystem;
        private static ActionSystem actionSystem;
        private bool isSkipping;

        public void RegisterSystem(ExpressionSystem expressionSystem)
        {
            Jail_PeepholeAnimationController.expressionSystem = expressionSystem;
        }

        public void RegisterSystem(ActionSystem actionSystem)
        {
            Jail_PeepholeAnimationController.actionSystem = actionSystem;
        }

        void Start()
        {
            if (actionSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<ActionSystem>());
            }
            if (expressionSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<ExpressionSystem>());
            }
            // Every instance starts with the hatch in its closed pose, and nothing in Start
            // touches the eyes skeleton.
            SetPeepholeClosedState();
            actionSystem.StartedSkippingEvent += onStartedSkipping;
            actionSystem.StoppedSkippingEvent += onStoppedSkipping;
        }

        [ExposeMethod]
        public IEnumerator PlayEyesBlinkingAnimation()
        {
            // A caller that yields on this resumes only after the blink entry reports IsComplete,
            // which is checked once per frame.
            TrackEntry entry = eyesAnimationSkeleton.AnimationState.SetAnimation(0, eyesBlinkAnimation, false);
            while (!entry.IsComplete)
            {
                yield return null;
            }
        }

        [ExposeMethod]
        public IEnumerator PlayEyeRollAnimation()
        {
            TrackEntry entry = eyesAnimationSkeleton.AnimationState.SetAnimation(0, eyeRollAnimation, false);
            while (!entry.IsComplete)
            {
                yield return null;
            }
        }

        [ExposeMethod]
        public void SetAngryState()
        {
            // The clip does not loop, so the expression holds on its last frame until another call
            // replaces track 0.
            eyesAnimationSkeleton.AnimationState.SetAnimation(0, eyesAngryState, false);
        }

        [ExposeMethod]
        public void SetAnnoyedState()
        {
            eyesAnimationSkeleton.AnimationState.SetAnimation(0, eyesAnnoyedState, false);
        }

        [ExposeMethod]
        public void SetNeutralState()
        {
            eyesAnimationSkeleton.AnimationState.SetAnimation(0, eyesNeutralState, false);
        }

        [ExposeMethod]
        public void SetScaredState()
        {
            eyesAnimationSkeleton.AnimationState.SetAnimation(0, eyesScaredState, false);
        }

        [ExposeMethod]
        public void SetScepticState()
        {
            eyesAnimationSkeleton.AnimationState.SetAnimation(0, eyesScepticalState, false);
        }

        [ExposeMethod]
        public IEnumerator PlayPeepholeOpeningAnimation()
        {
            TrackEntry entry = peepholeAnimationSkeleton.AnimationState.SetAnimation(0, peepholeOpeningAnimation, false);
            while (!entry.IsComplete)
            {
                yield return null;
            }
        }

        [ExposeMethod]
        public IEnumerator PlayPeepholeClosingAnimation()
        {
            // The eyes are cleared before the hatch closes, so the last expression set on them
            // does not stay on once the closing clip starts.
            eyesAnimationSkeleton.ClearState();
            TrackEntry entry = peepholeAnimationSkeleton.AnimationState.SetAnimation(0, peepholeClosingAnimation, false);
            while (!entry.IsComplete)
            {
                yield return null;
            }
        }

        [ExposeMethod]
        public void SetPeepholeOpenState()
        {
            // Jumps straight to the open pose without the opening clip and returns at once, unlike
            // PlayPeepholeOpeningAnimation.
            peepholeAnimationSkeleton.AnimationState.SetAnimation(0, peepholeOpenState, false);
        }

        [ExposeMethod]
        public void SetPeepholeClosedState()
        {
            peepholeAnimationSkeleton.AnimationState.SetAnimation(0, peepholeClosedState, false);
        }

        private void onStoppedSkipping()
        {
            isSkipping = false;
        }

        private void onStartedSkipping()
        {
            isSkipping = true;
        }

        /// <summary>
        /// Detaches the skip handlers added in Start, so the action system keeps no reference to a
        /// destroyed component.
        /// </summary>
        void OnDestroy()
        {
            actionSystem.StartedSkippingEvent -= onStartedSkipping;
            actionSystem.StoppedSkippingEvent -= onStoppedSkipping;
        }
    }
}
