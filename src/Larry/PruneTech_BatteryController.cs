/*
 * Keeps the battery part of a shared Spine skeleton in one of three poses, chosen from two bool
 * expressions. Start and OnEnable hook SetState to both expressions' change callbacks and apply it
 * at once. OnDisable and OnDestroy unhook them. SetState gives the taken pose priority over the
 * reachable pose, and shows the normal pose when neither expression is true.
 */
using ZalveTec.Expressions;
using ZalveTec.Systems;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace ZalveTec.Larry
{
    public class PruneTech_BatteryController : MonoBehaviour, CBComponent<ExpressionSystem>
    {
        [SerializeField]
        private SkeletonAnimation qAMachineSkeletonAnimation;

        [SerializeField]
        private CBBoolExpressionData isBatteryReachableExpressionData;

        [SerializeField]
        private CBBoolExpressionData isBatteryTakenExpressionData;

        [Header("Battery State Animations")]
        [SerializeField, SpineAnimation(dataField = "qAMachineSkeletonAnimation")]
        private string batteryNormalState;

        [SerializeField, SpineAnimation(dataField = "qAMachineSkeletonAnimation")]
        private string batteryHoleState;

        [SerializeField, SpineAnimation(dataField = "qAMachineSkeletonAnimation")]
        private string batteryTakenState;

        /// <summary>
        /// Track 1 layers the battery pose over the skeleton's other tracks, so setting it does not
        /// replace animations playing on track 0 or on the board's track.
        /// </summary>
        [SerializeField, ReadOnly]
        private int batteryTrack = 1;

        private static ExpressionSystem expressionSystem;

        /// <summary>
        /// Unity calls OnEnable before Start, when expressionSystem may still be unset. This flag
        /// makes the first OnEnable skip, and Start does the first registration instead.
        /// </summary>
        private bool started;

        public void RegisterSystem(ExpressionSystem expressionSystem)
        {
            PruneTech_BatteryController.expressionSystem = expressionSystem;
        }

        void Start()
        {
            if (expressionSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<ExpressionSystem>());
            }

            // Both expressions call the same SetState, so a change to either one re-evaluates both
            // and re-picks the pose.
            expressionSystem.RegisterExpressionChangedCallback(isBatteryReachableExpressionData, SetState);
            expressionSystem.RegisterExpressionChangedCallback(isBatteryTakenExpressionData, SetState);

            SetState();
            started = true;
        }

        void OnEnable()
        {
            if (!started)
            {
                return;
            }

            expressionSystem.RegisterExpressionChangedCallback(isBatteryReachableExpressionData, SetState);
            expressionSystem.RegisterExpressionChangedCallback(isBatteryTakenExpressionData, SetState);
            SetState();
        }

        void OnDisable()
        {
            expressionSystem.DeregisterExpressionChangedCallback(isBatteryReachableExpressionData, SetState);
            expressionSystem.DeregisterExpressionChangedCallback(isBatteryTakenExpressionData, SetState);
        }

        void OnDestroy()
        {
            expressionSystem.DeregisterExpressionChangedCallback(isBatteryReachableExpressionData, SetState);
            expressionSystem.DeregisterExpressionChangedCallback(isBatteryTakenExpressionData, SetState);
        }

        public void SetState()
        {
            // Order decides ties: if taken and reachable are both true, the taken pose is shown.
            if (expressionSystem.Evaluate(isBatteryTakenExpressionData))
            {
                qAMachineSkeletonAnimation.AnimationState.SetAnimation(batteryTrack, batteryTakenState, false);
            }
            else if (expressionSystem.Evaluate(isBatteryReachableExpressionData))
            {
                qAMachineSkeletonAnimation.AnimationState.SetAnimation(batteryTrack, batteryHoleState, false);
            }
            else
            {
                qAMachineSkeletonAnimation.AnimationState.SetAnimation(batteryTrack, batteryNormalState, false);
            }
        }
    }
}
