/*
 * Starts nine looping crowd animations on one Spine skeleton if a bool expression is true at
 * Start. The expression is read only once and no change callback is registered, so later changes
 * leave the tracks as they are. The shared static ExpressionSystem is fetched from SystemManager
 * unless RegisterSystem has already supplied one.
 */
using UnityEngine;
using Spine.Unity;
using ZalveTec.References;
using ZalveTec.Expressions;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
    public class PruneIncHub_CrowdAnimationController : MonoBehaviour, CBComponent<ExpressionSystem>
    {
        [SerializeField]
        CBBoolExpressionData crowdActiveExpression;

        [SerializeField]
        SkeletonAnimation crowdSkeletonAnimation;

        /// <summary>
        /// These are public, so Unity serializes them without SerializeField.
        /// </summary>
        [Header("Animations"), SpineAnimation(dataField = "crowdSkeletonAnimation")]
        public string crowd1Animation, crowd2Animation, crowd3Animation,
            crowd4Animation, crowd5Animation, crowd6Animation, crowd7Animation, crowd8Animation,
            crowdShadowAnimation;

        static ExpressionSystem expressionSystem;


        public void RegisterSystem(ExpressionSystem expressionSystem)
        {
            PruneIncHub_CrowdAnimationController.expressionSystem = expressionSystem;
        }

        void Start()
        {
            if (expressionSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<ExpressionSystem>());
            }

            // Each figure gets its own track, 0 to 7, and the shadow gets track 8, so all nine
            // loops play at once on one skeleton. Where two tracks key the same bone, Spine
            // applies the higher track last. When the expression is false, no track is set.
            if (expressionSystem.Evaluate(crowdActiveExpression))
            {
                crowdSkeletonAnimation.AnimationState.SetAnimation(0, crowd1Animation, true);
                crowdSkeletonAnimation.AnimationState.SetAnimation(1, crowd2Animation, true);
                crowdSkeletonAnimation.AnimationState.SetAnimation(2, crowd3Animation, true);
                crowdSkeletonAnimation.AnimationState.SetAnimation(3, crowd4Animation, true);
                crowdSkeletonAnimation.AnimationState.SetAnimation(4, crowd5Animation, true);
                crowdSkeletonAnimation.AnimationState.SetAnimation(5, crowd6Animation, true);
                crowdSkeletonAnimation.AnimationState.SetAnimation(6, crowd7Animation, true);
                crowdSkeletonAnimation.AnimationState.SetAnimation(7, crowd8Animation, true);
                crowdSkeletonAnimation.AnimationState.SetAnimation(8, crowdShadowAnimation, true);
            }
        }
    }
}
