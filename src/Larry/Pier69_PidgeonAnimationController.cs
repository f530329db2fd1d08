/*
 * Shows or hides a Spine pigeon skeleton according to a bool expression from a shared
 * ExpressionSystem, and while it is shown runs an idle cycle: a looping wait animation, broken at
 * random intervals by one play of the idle animation. Start and OnEnable register setState as the
 * expression's change callback and run it at once; OnDisable and OnDestroy remove that callback.
 * The exposed methods pause the idle cycle. One loops the fly animation; the rest are coroutines
 * that play a single clip once on track 0 and then return to the idle cycle. The coroutines run
 * only when a caller starts them.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using ZalveTec.References;
using ZalveTec.Expressions;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
    public class Pier69_PidgeonAnimationController : MonoBehaviour, CBComponent<ExpressionSystem>
    {
        [SerializeField]
        SkeletonAnimation pidgeonSkeletonAnimation;

        [Header("State Expressions"), SerializeField]
        CBBoolExpressionData pidgeonActiveExpression;

        [Header("Animations"), SerializeField, SpineAnimation(dataField = "pidgeonSkeletonAnimation")]
        string blinkAnimation, waitAnimation, idleAnimation,
        denyAnimation, peckAnimation, getSickAnimation,
        startAnimation, flyAnimation, shitAnimation, shitOnlyAnimation;

        /// <summary>
        /// Minimum (x) and maximum (y) seconds passed to Random.Range for each cooldown; with (3,
        /// 6), each idle play is preceded by 3 to 6 seconds of the wait loop.
        /// </summary>
        [SerializeField]
        Vector2 idleCoolDownRange;

        /// <summary>
        /// Static, so every instance of this class shares one system, and a later RegisterSystem
        /// call replaces it for all of them.
        /// </summary>
        static ExpressionSystem expressionSystem;

        /// <summary>
        /// While true, Update drives the random idle cycle; setSpecialState clears it so a special
        /// animation is not overwritten by an idle play.
        /// </summary>
        bool idleState;
        /// <summary>
        /// Entry of the idle clip that is currently playing, or null while the cooldown counts
        /// down.
        /// </summary>
        Spine.TrackEntry idleTrack;
        float idleCoolDown;
        /// <summary>
        /// Unity calls OnEnable before Start, so on the first enable the callback may not be
        /// registered yet; this flag leaves that first registration to Start.
        /// </summary>
        bool started;


        /// <summary>
        /// Start uses SystemManager only when nothing has called this first.
        /// </summary>
        public void RegisterSystem(ExpressionSystem expressionSystem)
        {
            Pier69_PidgeonAnimationController.expressionSystem = expressionSystem;
        }

        void Start()
        {
            if (expressionSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<ExpressionSystem>());
            }
            expressionSystem.RegisterExpressionChangedCallback(pidgeonActiveExpression, setState);
            setState();
            started = true;
        }

        void OnEnable()
        {
            if (!started)
            {
                return;
            }

            expressionSystem.RegisterExpressionChangedCallback(pidgeonActiveExpression, setState);
            setState();
        }

        void OnDisable()
        {
            // Deregisters on disable as well as destroy; OnEnable registers again.
            expressionSystem.DeregisterExpressionChangedCallback(pidgeonActiveExpression, setState);
        }

        void OnDestroy()
        {
            expressionSystem.DeregisterExpressionChangedCallback(pidgeonActiveExpression, setState);
        }

        /// <summary>
        /// Called on every change of the expression. When the expression is true, even if the
        /// skeleton is already shown, SetIdleState restarts the wait loop and draws a new cooldown,
        /// which also replaces any special animation on track 0.
        /// </summary>
        void setState()
        {
            if (!expressionSystem.Evaluate(pidgeonActiveExpression))
            {
                pidgeonSkeletonAnimation.gameObject.SetActive(false);
            }
            else
            {
                pidgeonSkeletonAnimation.gameObject.SetActive(true);
                SetIdleState();
            }
        }

        /// <summary>
        /// Resets the idle cycle: clearing idleTrack makes Update count down a fresh random
        /// cooldown, and the looping wait animation replaces whatever is on track 0.
        /// </summary>
        [ExposeMethod]
        public void SetIdleState()
        {
            idleState = true;
            idleTrack = null;
            idleCoolDown = Random.Range(idleCoolDownRange.x, idleCoolDownRange.y);
            pidgeonSkeletonAnimation.AnimationState.SetAnimation(0, waitAnimation, true);
        }

        void setSpecialState()
        {
            idleState = false;
        }

        /// <summary>
        /// With a 2 s cooldown at 60 fps, about 120 frames subtract deltaTime until the cooldown
        /// reaches 0 or below. The idle clip then plays once, and when its entry reports
        /// IsComplete, the wait loop and a new cooldown take over.
        /// </summary>
        void Update()
        {
            if (idleState)
            {
                if (idleTrack != null)
                {
                    if (idleTrack.IsComplete)
                    {
                        pidgeonSkeletonAnimation.AnimationState.SetAnimation(0, waitAnimation, true);
                        idleCoolDown = UnityEngine.Random.Range(idleCoolDownRange.x, idleCoolDownRange.y);
                        idleTrack = null;
                    }
                }
                else
                {
                    if (idleCoolDown <= 0f)
                    {
                        idleTrack = pidgeonSkeletonAnimation.AnimationState.SetAnimation(0, idleAnimation, false);

                    }
                    idleCoolDown -= Time.deltaTime;
                }
            }
        }

        /// <summary>
        /// Unlike the Play coroutines, this returns nothing and never resumes idling; the fly loop
        /// stays on track 0 until SetIdleState is called, directly or through setState.
        /// </summary>
        [ExposeMethod]
        public void LoopFlyAnimation()
        {
            setSpecialState();
            pidgeonSkeletonAnimation.AnimationState.SetAnimation(0, flyAnimation, true);
        }


        /// <summary>
        /// Pattern shared by every Play coroutine below: stop the idle cycle, play one clip without
        /// looping on track 0, check IsComplete once per frame, then call SetIdleState.
        /// </summary>
        [ExposeMethod]
        public IEnumerator PlayBlinkAnimation()
        {
            setSpecialState();
            var entry = pidgeonSkeletonAnimation.AnimationState.SetAnimation(0, blinkAnimation, false);

            while (!entry.IsComplete)
            {
                yield return null;
            }
            SetIdleState();
        }

        /// <summary>
        /// Plays the wait clip once, not looped, unlike SetIdleState, which loops it.
        /// </summary>
        [ExposeMethod]
        public IEnumerator PlayWaitAnimation()
        {
            setSpecialState();
            var entry = pidgeonSkeletonAnimation.AnimationState.SetAnimation(0, waitAnimation, false);

            while (!entry.IsComplete)
            {
                yield return null;
            }
            SetIdleState();
        }

        /// <summary>
        /// Plays the same clip the idle cycle uses, but on demand, then starts a fresh cooldown.
        /// </summary>
        [ExposeMethod]
        public IEnumerator PlayIdleAnimation()
        {
            setSpecialState();
            var entry = pidgeonSkeletonAnimation.AnimationState.SetAnimation(0, idleAnimation, false);

            while (!entry.IsComplete)
            {
                yield return null;
            }
            SetIdleState();
        }

        [ExposeMethod]
        public IEnumerator PlayDenyAnimation()
        {
            setSpecialState();
            var entry = pidgeonSkeletonAnimation.AnimationState.SetAnimation(0, denyAnimation, false);

            while (!entry.IsComplete)
            {
                yield return null;
            }
            SetIdleState();
        }

        [ExposeMethod]
        public IEnumerator PlayPeckAnimation()
        {
            setSpecialState();
            var entry = pidgeonSkeletonAnimation.AnimationState.SetAnimation(0, peckAnimation, false);

            while (!entry.IsComplete)
            {
                yield return null;
            }
            SetIdleState();
        }

        [ExposeMethod]
        public IEnumerator PlayGetSickAnimation()
        {
            setSpecialState();
            var entry = pidgeonSkeletonAnimation.AnimationState.SetAnimation(0, getSickAnimation, false);

            while (!entry.IsComplete)
            {
                yield return null;
            }
            SetIdleState();
        }

        [ExposeMethod]
        public IEnumerator PlayStartAnimation()
        {
            setSpecialState();
            var entry = pidgeonSkeletonAnimation.AnimationState.SetAnimation(0, startAnimation, false);

            while (!entry.IsComplete)
            {
                yield return null;
            }
            SetIdleState();
        }

        [ExposeMethod]
        public IEnumerator PlayFlyAnimation()
        {
            setSpecialState();
            var entry = pidgeonSkeletonAnimation.AnimationState.SetAnimation(0, flyAnimation, false);

            while (!entry.IsComplete)
            {
                yield return null;
            }
            SetIdleState();
        }

        [ExposeMethod]
        public IEnumerator PlayShitAnimation()
        {
            setSpecialState();
            var entry = pidgeonSkeletonAnimation.AnimationState.SetAnimation(0, shitAnimation, false);

            while (!entry.IsComplete)
            {
                yield return null;
            }
            SetIdleState();
        }

        [ExposeMethod]
        public IEnumerator PlayShitOnlyAnimation()
        {
            setSpecialState();
            var entry = pidgeonSkeletonAnimation.AnimationState.SetAnimation(0, shitOnlyAnimation, false);

            while (!entry.IsComplete)
            {
                yield return null;
            }
            SetIdleState();
        }
    }
}
