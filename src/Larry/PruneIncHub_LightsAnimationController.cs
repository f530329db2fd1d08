/*
 * Starts one looping light animation on each of three separate Spine skeletons when the object
 * starts; PlayLights is public, so it can be called again to restart them.
 */
using UnityEngine;
using Spine.Unity;
using ZalveTec.References;

namespace ZalveTec.Larry
{
    public class PruneIncHub_LightsAnimationController : MonoBehaviour
    {
        [SerializeField]
        SkeletonAnimation lightsOneSkeletonAnimation,
            lightsTwoSkeletonAnimation,
            lightsThreeSkeletonAnimation;

        [Header("Animations"), SerializeField, SpineAnimation(dataField = "lightsOneSkeletonAnimation")]
        string lightsOneAnimation;

        [SerializeField, SpineAnimation(dataField = "lightsTwoSkeletonAnimation")]
        string lightsTwoAnimation;

        [SerializeField, SpineAnimation(dataField = "lightsThreeSkeletonAnimation")]
        string lightsThreeAnimation;


        void Start()
        {
            PlayLights();
        }

        /// <summary>
        /// Each skeleton has its own AnimationState, so tracks 0, 1 and 2 do not layer over each
        /// other. Each skeleton plays its single clip on its own track index.
        /// </summary>
        public void PlayLights()
        {
            lightsOneSkeletonAnimation.AnimationState.SetAnimation(0, lightsOneAnimation, true);
            lightsTwoSkeletonAnimation.AnimationState.SetAnimation(1, lightsTwoAnimation, true);
            lightsThreeSkeletonAnimation.AnimationState.SetAnimation(2, lightsThreeAnimation, true);
        }

    }
}
