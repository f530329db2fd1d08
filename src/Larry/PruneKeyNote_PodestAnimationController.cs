/*
 * Drives a pedestal Spine skeleton. Track 0 carries the rising, glowing and explosion animations,
 * and track 1 carries a looping pedestal pose. At Start, if the phone-on-stage expression is true,
 * the skeleton jumps straight to its visible state. Each glowing coroutine plays an intro clip
 * once, checks IsComplete once per frame, then switches to the matching loop; each Skip method
 * sets that loop directly. The rising and explosion coroutines end after one play and set nothing
 * afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Spine.Unity;
using ZalveTec.References;
using ZalveTec.Expressions;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
    public class PruneKeyNote_PodestAnimationController : MonoBehaviour, CBComponent<ExpressionSystem>
    {
        [SerializeField]
        SkeletonAnimation podestSkeletonAnimation;

        [Header("State Expressions"), SerializeField]
        CBBoolExpressionData piPhoneOnStageExpressionData;

        /// <summary>
        /// Both states are looping poses; SetPiVisibleState places them on tracks 0 and 1 so they
        /// apply together.
        /// </summary>
        [Header("States"), SerializeField, SpineAnimation(dataField = "podestSkeletonAnimation")]
        string piVisibleState, pedestalState;

        [Header("Animations"), SerializeField, SpineAnimation(dataField = "podestSkeletonAnimation")]
        string podestRisingAnimation,
            piPhoneGlowing1_InAnimation, piPhoneGlowing1Animation,
            piPhoneGlowing2_InAnimation, piPhoneGlowing2Animation,
            explosionAnimation;


        static ExpressionSystem expressionSystem;


        public void RegisterSystem(ExpressionSystem expressionSystem)
        {
            PruneKeyNote_PodestAnimationController.expressionSystem = expressionSystem;
        }

        void Start()
        {
            if (expressionSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<ExpressionSystem>());
            }
            if (expressionSystem.Evaluate(piPhoneOnStageExpressionData))
            {
                SetPiVisibleState();
            }
        }


        [ExposeMethod]
        public IEnumerator PlayPiPhoneGlowing1Animation()
        {
            // Non-looping intro; the loop below is set only after the intro entry reports
            // completion.
            var entry = podestSkeletonAnimation.AnimationState.SetAnimation(0, piPhoneGlowing1_InAnimation, false);

            while (!entry.IsComplete)
            {
                yield return null;
            }

            podestSkeletonAnimation.AnimationState.SetAnimation(0, piPhoneGlowing1Animation, true);
        }

        /// <summary>
        /// Jumps straight to the glowing loop without the intro, so the result matches the end of
        /// the coroutine.
        /// </summary>
        [ExposeMethod]
        public void SkipPiPhoneGlowing1()
        {
            podestSkeletonAnimation.AnimationState.SetAnimation(0, piPhoneGlowing1Animation, true);
        }

        [ExposeMethod]
        public IEnumerator PlayPiPhoneGlowing2Animation()
        {
            var entry = podestSkeletonAnimation.AnimationState.SetAnimation(0, piPhoneGlowing2_InAnimation, false);

            while (!entry.IsComplete)
            {
                yield return null;
            }

            podestSkeletonAnimation.AnimationState.SetAnimation(0, piPhoneGlowing2Animation, true);
        }

        [ExposeMethod]
        public void SkipPiPhoneGlowing2()
        {
            podestSkeletonAnimation.AnimationState.SetAnimation(0, piPhoneGlowing2Animation, true);
        }

        /// <summary>
        /// Sets no follow-up animation, so the finished clip stays on track 0 until another call
        /// replaces it.
        /// </summary>
        [ExposeMethod]
        public IEnumerator PlayPodestRisingAnimation()
        {
            var entry = podestSkeletonAnimation.AnimationState.SetAnimation(0, podestRisingAnimation, false);

            while (!entry.IsComplete)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Like rising, it leaves the finished clip on track 0; callers can wait on this coroutine
        /// to sequence what follows.
        /// </summary>
        [ExposeMethod]
        public IEnumerator PlayExplosionAnimation()
        {
            var entry = podestSkeletonAnimation.AnimationState.SetAnimation(0, explosionAnimation, false);

            while (!entry.IsComplete)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Used by Start and exposed for later use; this is the only method that writes track 1,
        /// and a later track-0 call does not clear the pedestal pose.
        /// </summary>
        [ExposeMethod]
        public void SetPiVisibleState()
        {
            podestSkeletonAnimation.AnimationState.SetAnimation(0, piVisibleState, true);
            podestSkeletonAnimation.AnimationState.SetAnimation(1, pedestalState, true);
        }

    }
}
