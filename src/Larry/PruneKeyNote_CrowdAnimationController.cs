/*
 * Fills one crowd Spine skeleton with seventeen looping animations, one per track, but only if the
 * after-keynote expression is false at Start. The expression is evaluated once and not watched, so
 * a change while the scene runs leaves the tracks untouched. The shared static ExpressionSystem
 * comes from RegisterSystem or, failing that, from SystemManager.
 */
using UnityEngine;
using Spine.Unity;
using ZalveTec.Systems;
using ZalveTec.Expressions;

namespace ZalveTec.Larry
{
    public class PruneKeyNote_CrowdAnimationController : MonoBehaviour, CBComponent<ExpressionSystem>
    {
        [SerializeField]
        SkeletonAnimation crowdSkeletonAnimation;

        [SerializeField]
        CBBoolExpressionData afterKeynoteExpressionData;

        /// <summary>
        /// dude1 to dude17 map in order to tracks 0 to 16 in Start; a new figure needs both a field
        /// here and a SetAnimation call on track 17.
        /// </summary>
        [Header("Animations"), SerializeField, SpineAnimation(dataField = "crowdSkeletonAnimation")]
        string dude1, dude2, dude3, dude4,
            dude5, dude6, dude7, dude8, dude9,
            dude10, dude11, dude12, dude13, dude14,
            dude15, dude16, dude17;

        static ExpressionSystem expressionSystem;


        public void RegisterSystem(ExpressionSystem expressionSystem)
        {
            PruneKeyNote_CrowdAnimationController.expressionSystem = expressionSystem;
        }

        void Start()
        {
            if (expressionSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<ExpressionSystem>());
            }

            // Negated test: the crowd animates only while the expression is false. When it is
            // true, no track is set at all.
            if (!expressionSystem.Evaluate(afterKeynoteExpressionData))
            {
                crowdSkeletonAnimation.AnimationState.SetAnimation(0, dude1, true);
                crowdSkeletonAnimation.AnimationState.SetAnimation(1, dude2, true);
                crowdSkeletonAnimation.AnimationState.SetAnimation(2, dude3, true);
                crowdSkeletonAnimation.AnimationState.SetAnimation(3, dude4, true);
                crowdSkeletonAnimation.AnimationState.SetAnimation(4, dude5, true);
                crowdSkeletonAnimation.AnimationState.SetAnimation(5, dude6, true);
                crowdSkeletonAnimation.AnimationState.SetAnimation(6, dude7, true);
                crowdSkeletonAnimation.AnimationState.SetAnimation(7, dude8, true);
                crowdSkeletonAnimation.AnimationState.SetAnimation(8, dude9, true);
                crowdSkeletonAnimation.AnimationState.SetAnimation(9, dude10, true);
                crowdSkeletonAnimation.AnimationState.SetAnimation(10, dude11, true);
                crowdSkeletonAnimation.AnimationState.SetAnimation(11, dude12, true);
                crowdSkeletonAnimation.AnimationState.SetAnimation(12, dude13, true);
                crowdSkeletonAnimation.AnimationState.SetAnimation(13, dude14, true);
                crowdSkeletonAnimation.AnimationState.SetAnimation(14, dude15, true);
                crowdSkeletonAnimation.AnimationState.SetAnimation(15, dude16, true);
                crowdSkeletonAnimation.AnimationState.SetAnimation(16, dude17, true);
            }
        }

    }
}
