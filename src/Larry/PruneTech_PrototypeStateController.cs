/*
 * Chooses one looping phone animation on track 0 of a shared skeleton from five bool expressions.
 * SetState checks them in a fixed priority order: mirror, alu, chainmail, cooled, then molten. It
 * falls back to the normal state when none is true. Start and OnEnable register SetState with
 * every expression and apply it at once. OnDisable and OnDestroy remove all five registrations. A
 * change to any expression re-runs the whole priority check.
 */
using ZalveTec.Expressions;
using ZalveTec.Systems;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace ZalveTec.Larry
{
    public class PruneTech_PrototypeStateController : MonoBehaviour, CBComponent<ExpressionSystem>
    {
        [SerializeField]
        private SkeletonAnimation qAMachineSkeletonAnimation;

        [Header("State Expressions")]
        [SerializeField]
        private CBBoolExpressionData isChainmailState;

        [SerializeField]
        private CBBoolExpressionData isCooledState;

        [SerializeField]
        private CBBoolExpressionData isMoltenState;

        [SerializeField]
        private CBBoolExpressionData isMirrorState;

        [SerializeField]
        private CBBoolExpressionData isAluState;

        [Header("State Animations")]
        [SerializeField, SpineAnimation(dataField = "qAMachineSkeletonAnimation")]
        private string phoneNormalState;

        [SerializeField, SpineAnimation(dataField = "qAMachineSkeletonAnimation")]
        private string phoneCooledState;

        [SerializeField, SpineAnimation(dataField = "qAMachineSkeletonAnimation")]
        private string phoneMirrorState;

        [SerializeField, SpineAnimation(dataField = "qAMachineSkeletonAnimation")]
        private string phoneChainmailState;

        [SerializeField, SpineAnimation(dataField = "qAMachineSkeletonAnimation")]
        private string phoneAluState;

        [SerializeField, SpineAnimation(dataField = "qAMachineSkeletonAnimation")]
        private string phoneMoltenState;

        /// <summary>
        /// Static, so all instances share the registered system; Start fetches it from
        /// SystemManager only if none has been registered yet.
        /// </summary>
        private static ExpressionSystem expressionSystem;

        /// <summary>
        /// Unity calls OnEnable before Start, so this flag stops OnEnable from registering
        /// callbacks or calling SetState before Start has made sure expressionSystem is set.
        /// </summary>
        private bool started;

        public void RegisterSystem(ExpressionSystem expressionSystem)
        {
            PruneTech_PrototypeStateController.expressionSystem = expressionSystem;
        }

        void Start()
        {
            if (expressionSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<ExpressionSystem>());
            }

            // Every expression points at the same SetState, so any change re-evaluates all five
            // rather than only the one that changed.
            expressionSystem.RegisterExpressionChangedCallback(isChainmailState, SetState);
            expressionSystem.RegisterExpressionChangedCallback(isCooledState, SetState);
            expressionSystem.RegisterExpressionChangedCallback(isMoltenState, SetState);
            expressionSystem.RegisterExpressionChangedCallback(isMirrorState, SetState);
            expressionSystem.RegisterExpressionChangedCallback(isAluState, SetState);

            SetState();
            started = true;
        }

        void OnEnable()
        {
            if (!started)
            {
                return;
            }

            // Registers the same five callbacks that OnDisable removes, so a disable and re-enable
            // cycle leaves one registration per expression.
            expressionSystem.RegisterExpressionChangedCallback(isChainmailState, SetState);
            expressionSystem.RegisterExpressionChangedCallback(isCooledState, SetState);
            expressionSystem.RegisterExpressionChangedCallback(isMoltenState, SetState);
            expressionSystem.RegisterExpressionChangedCallback(isMirrorState, SetState);
            expressionSystem.RegisterExpressionChangedCallback(isAluState, SetState);

            SetState();
        }

        void OnDisable()
        {
            expressionSystem.DeregisterExpressionChangedCallback(isChainmailState, SetState);
            expressionSystem.DeregisterExpressionChangedCallback(isCooledState, SetState);
            expressionSystem.DeregisterExpressionChangedCallback(isMoltenState, SetState);
            expressionSystem.DeregisterExpressionChangedCallback(isMirrorState, SetState);
            expressionSystem.DeregisterExpressionChangedCallback(isAluState, SetState);
        }

        void OnDestroy()
        {
            expressionSystem.DeregisterExpressionChangedCallback(isChainmailState, SetState);
            expressionSystem.DeregisterExpressionChangedCallback(isCooledState, SetState);
            expressionSystem.DeregisterExpressionChangedCallback(isMoltenState, SetState);
            expressionSystem.DeregisterExpressionChangedCallback(isMirrorState, SetState);
            expressionSystem.DeregisterExpressionChangedCallback(isAluState, SetState);
        }

        public void SetState()
        {
            // Empties track 0 with zero mix duration first, then exactly one branch below sets a
            // looping state on the same track.
            qAMachineSkeletonAnimation.AnimationState.SetEmptyAnimation(0, 0);

            // Checked first, so mirror wins any overlap. For example, with molten and mirror both
            // true the mirror state plays, and molten is only shown when the four earlier checks
            // are false.
            if (expressionSystem.Evaluate(isMirrorState))
            {
                qAMachineSkeletonAnimation.AnimationState.SetAnimation(0, phoneMirrorState, true);
            }
            else if (expressionSystem.Evaluate(isAluState))
            {
                qAMachineSkeletonAnimation.AnimationState.SetAnimation(0, phoneAluState, true);
            }
            else if (expressionSystem.Evaluate(isChainmailState))
            {
                qAMachineSkeletonAnimation.AnimationState.SetAnimation(0, phoneChainmailState, true);
            }
            else if (expressionSystem.Evaluate(isCooledState))
            {
                qAMachineSkeletonAnimation.AnimationState.SetAnimation(0, phoneCooledState, true);
            }
            else if (expressionSystem.Evaluate(isMoltenState))
            {
                qAMachineSkeletonAnimation.AnimationState.SetAnimation(0, phoneMoltenState, true);
            }
            else
            {
                // Reached only when all five expressions evaluate false.
                qAMachineSkeletonAnimation.AnimationState.SetAnimation(0, phoneNormalState, true);
            }
        }
    }

}
