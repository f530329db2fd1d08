/*
 * Runs a spider as a cycle of visibility and random animations, driven through actions started on
 * the shared ActionSystem. While the spider is hidden, Update counts down a 10 to 18 second timer,
 * then starts the falling action and marks the spider visible, which stops the countdown. Exposed
 * coroutines each play one Spine clip on track 0 and wait for it to complete.
 * UpdateRandomAnimationState picks between the climb-up action and a random-animation action with
 * a rising chance, and hiding the spider starts the no-spider action and rearms the timer.
 */
using System.Collections;
using ZalveTec.Actions;
using ZalveTec.References;
using ZalveTec.Systems;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace ZalveTec.Larry
{
    public class LeftysBarRoom_SpiderAnimationController : MonoBehaviour
    {
        [SerializeField] private SkeletonAnimation spiderSkeletonAnimation;

        [Header("Animations")]
        [SerializeField, SpineAnimation(dataField = "spiderSkeletonAnimation")] private string noSpiderAnimation;
        [SerializeField, SpineAnimation(dataField = "spiderSkeletonAnimation")] private string spiderClimbUpAnimation;
        [SerializeField, SpineAnimation(dataField = "spiderSkeletonAnimation")] private string spiderFallingAnimation;
        [SerializeField, SpineAnimation(dataField = "spiderSkeletonAnimation")] private string spiderIdleAnimation;
        [SerializeField, SpineAnimation(dataField = "spiderSkeletonAnimation")] private string spiderLegsAnimation;
        [SerializeField, SpineAnimation(dataField = "spiderSkeletonAnimation")] private string spiderPincersAnimation;

        [Header("Actions")]
        [SerializeField] private CBBaseAction noSpiderAnimationAction;
        [SerializeField] private CBBaseAction climbUpAnimationAction;
        [SerializeField] private CBBaseAction fallingAnimationAction;
        [SerializeField] private CBBaseAction idleAnimationAction;
        [SerializeField] private CBBaseAction legsAnimationAction;
        [SerializeField] private CBBaseAction pincersAnimationAction;
        [SerializeField] private CBBaseAction playRandomAnimationAction;

        /// <summary>
        /// Only decremented while isSpiderVisible is false, and only SetSpiderInvisibleState rearms
        /// it.
        /// </summary>
        private float toggleSpiderTimer;
        private bool isSpiderVisible;
        /// <summary>
        /// Probability of choosing the climb-up action; it is set to 0.1 in Start and after each
        /// climb.
        /// </summary>
        private float chance;

        private static ActionSystem actionSystem;

        public void RegisterSystem(ActionSystem actionSystem)
        {
            LeftysBarRoom_SpiderAnimationController.actionSystem = actionSystem;
        }

        void Start()
        {
            if (actionSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<ActionSystem>());
            }

            // Start goes through the invisible-state path, which also starts the no-spider action
            // and arms the first countdown.
            chance = 0.1f;
            SetSpiderInvisibleState();
        }

        [ExposeMethod]
        public void SetSpiderVisibleState()
        {
            isSpiderVisible = true;
            // Starts the falling action through the action system rather than calling
            // PlaySpiderFallingAnimation directly.
            actionSystem.StartAction(fallingAnimationAction);
        }

        [ExposeMethod]
        public void SetSpiderInvisibleState()
        {
            isSpiderVisible = false;
            actionSystem.StartAction(noSpiderAnimationAction);
            ResetToggleSpiderTimer();
        }

        void Update()
        {
            if (!isSpiderVisible)
            {
                toggleSpiderTimer -= Time.deltaTime;
                if (toggleSpiderTimer <= 0)
                {
                    SetSpiderVisibleState();
                }
            }
        }

        [ExposeMethod]
        public void PlayNoSpiderAnimation()
        {
            // Looping, so the empty pose stays until another clip replaces track 0.
            spiderSkeletonAnimation.AnimationState.SetAnimation(0, noSpiderAnimation, true);
        }

        [ExposeMethod]
        public IEnumerator PlaySpiderClimbUpAnimation()
        {
            TrackEntry entry = spiderSkeletonAnimation.AnimationState.SetAnimation(0, spiderClimbUpAnimation, false);
            while (!entry.IsComplete)
            {
                yield return null;
            }
        }

        [ExposeMethod]
        public IEnumerator PlaySpiderFallingAnimation()
        {
            TrackEntry entry = spiderSkeletonAnimation.AnimationState.SetAnimation(0, spiderFallingAnimation, false);
            while (!entry.IsComplete)
            {
                yield return null;
            }
        }

        [ExposeMethod]
        public void UpdateRandomAnimationState()
        {
            // Random.value lies in 0..1, so each miss raises the odds by 0.1: the first call has a
            // 10% chance, after three misses it is 40%, and after nine misses chance is about 1,
            // so a climb is near certain.
            if (UnityEngine.Random.value < chance)
            {
                chance = 0.1f;
                actionSystem.StartAction(climbUpAnimationAction);
            }
            else
            {
                chance += 0.1f;
                actionSystem.StartAction(playRandomAnimationAction);
            }
        }

        [ExposeMethod]
        public IEnumerator PlaySpiderIdleAnimation()
        {
            // Unlike the other spider clips, this one loops.
            TrackEntry entry = spiderSkeletonAnimation.AnimationState.SetAnimation(0, spiderIdleAnimation, true);
            while (!entry.IsComplete)
            {
                yield return null;
            }
        }

        [ExposeMethod]
        public IEnumerator PlaySpiderLegsAnimation()
        {
            TrackEntry entry = spiderSkeletonAnimation.AnimationState.SetAnimation(0, spiderLegsAnimation, false);
            while (!entry.IsComplete)
            {
                yield return null;
            }
        }


        [ExposeMethod]
        public IEnumerator PlaySpiderPincersAnimation()
        {
            TrackEntry entry = spiderSkeletonAnimation.AnimationState.SetAnimation(0, spiderPincersAnimation, false);
            while (!entry.IsComplete)
            {
                yield return null;
            }
        }

        private void ResetToggleSpiderTimer()
        {
            // The float overload includes both ends, so the spider stays hidden for 10 to 18
            // seconds of scaled time.
            toggleSpiderTimer = UnityEngine.Random.Range(10f, 18f);
        }
    }
}
