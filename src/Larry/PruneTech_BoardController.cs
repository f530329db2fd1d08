/*
 * Shows the board part of a shared skeleton as burnt or normal on track 2, according to one bool
 * expression. It re-applies the choice on every change of that expression while the component is
 * enabled. Subscription follows the same pattern as the battery controller: Start registers first,
 * and a flag makes OnEnable skip until then. Clear empties track 2.
 */
using ZalveTec.Expressions;
using ZalveTec.Systems;
using UnityEngine;
using Spine;
using Spine.Unity;

namespace ZalveTec.Larry
{
    public class PruneTech_BoardController : MonoBehaviour, CBComponent<ExpressionSystem>
    {
        [SerializeField]
        private SkeletonAnimation qAMachineSkeletonAnimation;

        [SerializeField]
        private CBBoolExpressionData isWhiteBoardBurntExpressionData;

        [Header("Board State Animations")]
        [SerializeField, SpineAnimation(dataField = "qAMachineSkeletonAnimation")]
        private string boardNormalState;

        [SerializeField, SpineAnimation(dataField = "qAMachineSkeletonAnimation")]
        private string boardBurntState;

        /// <summary>
        /// Track 2 keeps the board layer separate from the battery on track 1 and the phone state
        /// on track 0 of the same skeleton.
        /// </summary>
        [SerializeField, ReadOnly]
        private int boardTrack = 2;

        private static ExpressionSystem expressionSystem;

        /// <summary>
        /// Set by Start; while false, OnEnable returns early, because Unity runs it before Start,
        /// when expressionSystem may not have been fetched.
        /// </summary>
        private bool started;

        public void RegisterSystem(ExpressionSystem expressionSystem)
        {
            PruneTech_BoardController.expressionSystem = expressionSystem;
        }

        void Start()
        {
            if (expressionSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<ExpressionSystem>());
            }

            expressionSystem.RegisterExpressionChangedCallback(isWhiteBoardBurntExpressionData, SetState);
            started = true;

            SetState();
        }

        void OnEnable()
        {
            if (!started)
            {
                return;
            }

            expressionSystem.RegisterExpressionChangedCallback(isWhiteBoardBurntExpressionData, SetState);
            SetState();
        }

        public void Clear()
        {
            // A zero mix duration removes the board animation at once. Nothing shows on track 2
            // again until SetState runs, on the next expression change or re-enable.
            qAMachineSkeletonAnimation.AnimationState.SetEmptyAnimation(boardTrack, 0);
        }

        void OnDisable()
        {
            expressionSystem.DeregisterExpressionChangedCallback(isWhiteBoardBurntExpressionData, SetState);
        }

        void OnDestroy()
        {
            expressionSystem.DeregisterExpressionChangedCallback(isWhiteBoardBurntExpressionData, SetState);
        }

        public void SetState()
        {
            if (expressionSystem.Evaluate(isWhiteBoardBurntExpressionData))
            {
                qAMachineSkeletonAnimation.AnimationState.SetAnimation(boardTrack, boardBurntState, false);
            }
            else
            {
                qAMachineSkeletonAnimation.AnimationState.SetAnimation(boardTrack, boardNormalState, false);
            }
        }
    }
}
