/*
 * Groups the skeleton and the four animation names that GeckoAnimationController plays: in,
 * looping on-screen, idle and out.
 */
using Spine.Unity;
using UnityEngine;

namespace ZalveTec.Larry
{
    public class GeckoAnimationControllerAnimaions : MonoBehaviour
    {
        public SkeletonAnimation GeckoAnimationSkeleton;

        /// <summary>
        /// Each string is passed as an animation name to SetAnimation on GeckoAnimationSkeleton's
        /// AnimationState, so it must name an animation in that skeleton's data.
        /// </summary>
        [Header("Animations")]
        [SpineAnimation(dataField = "geckoAnimationSkeleton")]
        public string GeckoInAnimation;

        [SpineAnimation(dataField = "geckoAnimationSkeleton")]
        public string GeckoOnScreenStateAnimation;

        [SpineAnimation(dataField = "geckoAnimationSkeleton")]
        public string GeckoIdleAnimation;

        [SerializeField, SpineAnimation(dataField = "geckoAnimationSkeleton")]
        public string GeckoOutAnimation;
    }
}
