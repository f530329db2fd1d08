/*
 * Plays a one-shot Spine steam clip on track 0 whenever a countdown reaches zero, then restarts
 * the countdown. Start resolves the static ExpressionSystem through SystemManager if none was
 * registered, then sets the first countdown.
 */
using ZalveTec.Expressions;
using ZalveTec.Systems;
using Spine.Unity;
using UnityEngine;

namespace ZalveTec.Larry
{
    public class LeftysBarRoom_PosterAnimationController : MonoBehaviour
    {
        [SerializeField] private SkeletonAnimation steamSkeletonAnimation;

        [Header("Animations")]
        [SerializeField, SpineAnimation(dataField = "steamSkeletonAnimation")] private string steamAnimation;

        [SerializeField] private CBBoolExpressionData breweryStateExpression;

        private static ExpressionSystem expressionSystem;
        private float timer;

        public void RegisterSystem(ExpressionSystem expressionSystem)
        {
            LeftysBarRoom_PosterAnimationController.expressionSystem = expressionSystem;
        }

        void Start()
        {
            if (expressionSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<ExpressionSystem>());
            }

            SetTimer();
        }

        void Update()
        {
            if (timer <= 0)
            {
                PlaySteamAnimation();
                SetTimer();
            }
            else
            {
                timer -= Time.deltaTime;
            }
        }

        private void PlaySteamAnimation()
        {
            steamSkeletonAnimation.AnimationState.SetAnimation(0, steamAnimation, false);
        }

        private void SetTimer()
        {
            // A fixed 1200 seconds, so the steam plays once every 20 minutes. The countdown uses
            // Time.deltaTime, so it pauses while Time.timeScale is zero.
            timer = 1200;
        }
    }
}
