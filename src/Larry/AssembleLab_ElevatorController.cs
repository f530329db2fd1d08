/*
 * Drives a Spine elevator between a looping down pose and a looping up pose, and plays the
 * one-shot moves between them as coroutines. Start picks the initial pose from a boolean variable
 * and subscribes to the action system's skip events, which set or clear isSkipping for this
 * instance. The move-down coroutine checks that flag before and during its clip and jumps straight
 * to the down pose when it is set. The move-up coroutine ignores the flag; instead it can run at a
 * configured time scale and restores the previous scale afterwards.
 */
using System.Collections;
using ZalveTec.Actions;
using ZalveTec.CBSpine;
using ZalveTec.References;
using ZalveTec.Systems;
using ZalveTec.Variables;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Assertions;

namespace ZalveTec.Larry
{
    public class AssembleLab_ElevatorController : MonoBehaviour,
        CBComponent<VariableSystem>,
        CBComponent<ActionSystem>
    {
        /// <summary>
        /// Read once in Start: true shows the down pose and false the up pose, and later changes to
        /// it are not watched by this class.
        /// </summary>
        [SerializeField] private CBBoolVariableData elevatorDown;
        [SerializeField] private SkeletonAnimation elevatorSkeletonAnimation;

        [Header("Animations")]
        [SerializeField, SpineAnimation(dataField = "elevatorSkeletonAnimation")] private string elevatorDownAnimation;
        [SerializeField, SpineAnimation(dataField = "elevatorSkeletonAnimation")] private string elevatorUpAnimation;
        [SerializeField, SpineAnimation(dataField = "elevatorSkeletonAnimation")] private string elevatorMoveDownAnimation;
        [SerializeField, SpineAnimation(dataField = "elevatorSkeletonAnimation")] private string elevatorMoveUpAnimation;
        /// <summary>
        /// When its ChangeTimeScale flag is set, its TimeScale replaces the skeleton's time scale
        /// for the move-up clip only.
        /// </summary>
        [SerializeField] private ChangeTimeScaleData changeMoveUpTimeScale;

        /// <summary>
        /// Static, so every instance of this controller shares one system; Start fetches it from
        /// SystemManager only while it is still null, so an earlier RegisterSystem call takes
        /// precedence.
        /// </summary>
        private static VariableSystem variableSystem;
        private static ActionSystem actionSystem;
        private bool isSkipping;

        public void RegisterSystem(VariableSystem variableSystem)
        {
            AssembleLab_ElevatorController.variableSystem = variableSystem;
        }

        public void RegisterSystem(ActionSystem actionSystem)
        {
            AssembleLab_ElevatorController.actionSystem = actionSystem;
        }

        void Start()
        {
            if (variableSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<VariableSystem>());
            }
            if (actionSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<ActionSystem>());
            }
            actionSystem.StartedSkippingEvent += StartedSkipping;
            actionSystem.StoppedSkippingEvent += StoppedSkipping;
            isSkipping = false;

            if (variableSystem.Evaluate(elevatorDown))
            {
                elevatorSkeletonAnimation.AnimationState.SetAnimation(0, elevatorDownAnimation, true);
            }
            else
            {
                elevatorSkeletonAnimation.AnimationState.SetAnimation(0, elevatorUpAnimation, true);
            }
        }

        void OnDestroy()
        {
            actionSystem.StartedSkippingEvent -= StartedSkipping;
            actionSystem.StoppedSkippingEvent -= StoppedSkipping;
        }

        [ExposeMethod]
        public IEnumerator PlayMoveElevatorDownAnimation()
        {
            // Checked before the clip starts, so a move requested during a skip lands on the down
            // pose at once without playing the move.
            if (isSkipping)
            {
                SkipMoveElevatorDownAnimation();
                yield break;
            }

            TrackEntry entry = elevatorSkeletonAnimation.AnimationState.SetAnimation(0, elevatorMoveDownAnimation, false);
            while (!entry.IsComplete)
            {
                if (isSkipping)
                {
                    SkipMoveElevatorDownAnimation();
                    yield break;
                }
                yield return null;
            }

            elevatorSkeletonAnimation.AnimationState.SetAnimation(0, elevatorDownAnimation, true);
        }

        [ExposeMethod]
        public void SkipMoveElevatorDownAnimation()
        {
            elevatorSkeletonAnimation.AnimationState.ClearTrack(0);
            elevatorSkeletonAnimation.AnimationState.SetAnimation(0, elevatorDownAnimation, true);
        }

        [ExposeMethod]
        public IEnumerator PlayMoveElevatorUpAnimation()
        {
            // Saved before any change so it can be put back when the clip ends; for example, a
            // saved 1 with a configured 2 plays the move up twice as fast and then returns to 1.
            float savedTimeScale = elevatorSkeletonAnimation.timeScale;
            if (changeMoveUpTimeScale.ChangeTimeScale)
            {
                elevatorSkeletonAnimation.timeScale = changeMoveUpTimeScale.TimeScale;
            }

            TrackEntry entry = elevatorSkeletonAnimation.AnimationState.SetAnimation(0, elevatorMoveUpAnimation, false);
            while (!entry.IsComplete)
            {
                yield return null;
            }

            elevatorSkeletonAnimation.timeScale = savedTimeScale;
        }

        private void StoppedSkipping()
        {
            isSkipping = false;
        }

        private void StartedSkipping()
        {
            isSkipping = true;
        }
    }
}
