/*
 * Pairs animations on a main skeleton with smoke animations on this object's own skeleton. Awake
 * builds a dictionary from main animation name to smoke animation name. Start subscribes to the
 * main AnimationState's Start event. Whenever a mapped animation starts on any track of the main
 * skeleton, the smoke animation plays once on track 0, drawn one sorting order above the main
 * renderer with matching flips, and then gives way to an empty animation.
 */
using System;
using System.Collections.Generic;
using ZalveTec.Utils;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace ZalveTec.Larry
{
    [RequireComponent(typeof(SkeletonAnimation))]
    public class SmokeyBearSmokeController : MonoBehaviour
    {
        [Serializable]
        class SmokeAnimationData
        {
            public SkeletonAnimation Animator;

            [SpineAnimation(dataField = "Animator")]
            public string Animation;

            [SpineAnimation, Space]
            public string SmokeAnimation;
        }

        [Serializable]
        class SmokeAnimationDataList : ReorderableList<SmokeAnimationData>
        {
        }

        [Header("References")]
        [SerializeField]
        private Renderer mainRenderer;

        [SerializeField]
        private SkeletonAnimation mainAnimator;

        [SerializeField, ReorderableList(false)]
        private SmokeAnimationDataList smokeAnimationList;
        
        private Renderer cachedSmokeRenderer;
        private SkeletonAnimation cachedSmokeAnimator;

        private Dictionary<string, string> smokeAnimationDict;

        void Awake()
        {
            cachedSmokeRenderer = gameObject.GetComponent<Renderer>();
            cachedSmokeAnimator = gameObject.GetComponent<SkeletonAnimation>();

            smokeAnimationDict = new Dictionary<string, string>();
            foreach (var d in smokeAnimationList)
                smokeAnimationDict.Add(d.Animation, d.SmokeAnimation);
        }

        void Start()
        {
            // Subscribed to the Start event, so the handler runs when an entry begins playing on
            // the main skeleton, not when it finishes.
            mainAnimator.AnimationState.Start += onAnimationStateComplete;
        }

        void OnDestroy()
        {
            // Removes the same handler added in Start.
            mainAnimator.AnimationState.Start -= onAnimationStateComplete; 
        }

        void onAnimationStateComplete(TrackEntry trackEntry)
        {
            string smokeAnimation;
            // Entries with no animation are skipped, and animation names missing from the
            // dictionary produce no smoke.
            if (trackEntry.Animation != null
                && smokeAnimationDict.TryGetValue(trackEntry.Animation.Name, out smokeAnimation))
            {
                // One higher than the main renderer, so the smoke draws in front. For example, a
                // main sorting order of 4 gives the smoke 5.
                cachedSmokeRenderer.sortingOrder = mainRenderer.sortingOrder + 1;
                cachedSmokeAnimator.Skeleton.FlipX = mainAnimator.Skeleton.FlipX;
                cachedSmokeAnimator.Skeleton.FlipY = mainAnimator.Skeleton.FlipY;
                cachedSmokeAnimator.AnimationState.SetAnimation(0, smokeAnimation, false);

                // Queues an empty animation after the smoke with delay 0 and mix 0, so the smoke
                // track empties once the smoke clip ends.
                cachedSmokeAnimator.AnimationState.AddEmptyAnimation(0, 0, 0);
            }
        }
    }
}
