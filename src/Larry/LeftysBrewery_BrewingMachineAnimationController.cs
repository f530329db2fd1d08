/*
 * Shows a brewing machine with one Spine skeleton in one of three poses: running (looping),
 * ingredients loaded, or empty. Start chooses the pose once, giving a running flag priority over
 * an ingredients expression, and subscribes to the action system's skip events. The starting clip
 * plays as a coroutine that jumps to the running pose and ends early once skipping begins. Each
 * pose setter clears track 0 before setting its clip.
 */
using System.Collections;
using ZalveTec.Actions;
using ZalveTec.Expressions;
using ZalveTec.References;
using ZalveTec.Systems;
using ZalveTec.Variables;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Assertions;

namespace ZalveTec.Larry
{
    public class LeftysBrewery_BrewingMachineAnimationController : MonoBehaviour,
        CBComponent<ActionSystem>
    {
        [SerializeField] private SkeletonAnimation brewingMachineSkeletonAnimation;
        /// <summary>
        /// Read only in Start; when it is true, the running pose wins even if ingredients are also
        /// present.
        /// </summary>
        [SerializeField] private CBBoolVariableData brewingMachineRunningVariableData;
        [SerializeField] private CBBoolExpressionData ingredientsInMachineExpressionData;

        [Header("Animations")]
        [SerializeField, SpineAnimation(dataField = "brewingMachineSkeletonAnimation")] private string machineStartingAnimation;
        [SerializeField, SpineAnimation(dataField = "brewingMachineSkeletonAnimation")] private string runningAnimation;
        [SerializeField, SpineAnimation(dataField = "brewingMachineSkeletonAnimation")] private string emptyState;
        [SerializeField, SpineAnimation(dataField = "brewingMachineSkeletonAnimation")] private string ingredientsState;

        /// <summary>
        /// Static and shared by every instance; Start fetches each one from SystemManager only
        /// while it is still null.
        /// </summary>
        private static VariableSystem variableSystem;
        private static ExpressionSystem expressionSystem;
        private static ActionSystem actionSystem;
        private bool isSkipping;

        public void RegisterSystem(VariableSystem variableSystem)
        {
            LeftysBrewery_BrewingMachineAnimationController.variableSystem = variableSystem;
        }

        public void RegisterSystem(ExpressionSystem expressionSystem)
        {
            LeftysBrewery_BrewingMachineAnimationController.expressionSystem = expressionSystem;
        }

        public void RegisterSystem(ActionSystem actionSystem)
        {
            LeftysBrewery_BrewingMachineAnimationController.actionSystem = actionSystem;
        }

        void Start()
        {
            if (actionSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<ActionSystem>());
            }

            if (variableSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<VariableSystem>());
            }

            if (expressionSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<ExpressionSystem>());
            }

            // Order matters: running true with ingredients true gives the running pose, running
            // false with ingredients true gives the ingredients pose, and both false gives the
            // empty pose.
            if (variableSystem.Evaluate(brewingMachineRunningVariableData))
            {
                SetRunningState();
            }
            else if (expressionSystem.Evaluate(ingredientsInMachineExpressionData))
            {
                SetIngredientsState();
            }
            else
            {
                SetEmptyState();
            }
            actionSystem.StartedSkippingEvent += onStartedSkipping;
            actionSystem.StoppedSkippingEvent += onStoppedSkipping;
        }

        [ExposeMethod]
        public IEnumerator PlayStartingAnimation()
        {
            if (isSkipping)
            {
                Skip();
            }

            TrackEntry entry = brewingMachineSkeletonAnimation.AnimationState.SetAnimation(0, machineStartingAnimation, false);
            while (!entry.IsComplete)
            {
                // Checked every frame, so a skip that begins mid-clip cuts to the running loop on
                // the next frame, and the coroutine returns without waiting for completion.
                if (isSkipping)
                {
                    Skip();
                    yield break;
                }
                yield return null;
            }
        }
        [ExposeMethod]
        public void SetRunningState()
        {
            // Clearing track 0 first drops any unfinished entry, such as the starting clip, before
            // the looping running animation is set.
            brewingMachineSkeletonAnimation.AnimationState.ClearTrack(0);
            brewingMachineSkeletonAnimation.AnimationState.SetAnimation(0, runningAnimation, true);
        }

        [ExposeMethod]
        public void SetEmptyState()
        {
            brewingMachineSkeletonAnimation.AnimationState.ClearTrack(0);
            // The clip does not loop, so the empty pose holds on its last frame.
            brewingMachineSkeletonAnimation.AnimationState.SetAnimation(0, emptyState, false);
        }

        [ExposeMethod]
        public void SetIngredientsState()
        {
            brewingMachineSkeletonAnimation.AnimationState.ClearTrack(0);
            brewingMachineSkeletonAnimation.AnimationState.SetAnimation(0, ingredientsState, false);
        }

        [ExposeMethod]
        private void Skip()
        {
            // Skipping the start always lands on the running pose.
            SetRunningState();
        }

        private void onStoppedSkipping()
        {
            isSkipping = false;
        }

        private void onStartedSkipping()
        {
            isSkipping = true;
        }

        void OnDestroy()
        {
            // Removes the handlers added at the end of Start from the same static actionSystem.
            actionSystem.StartedSkippingEvent -= onStartedSkipping;
            actionSystem.StoppedSkippingEvent -= onStoppedSkipping;
        }
    }
}
