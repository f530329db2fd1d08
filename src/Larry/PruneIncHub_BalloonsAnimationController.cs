/*
 * Loops a balloon Spine animation while a bool expression is true; when it turns false, the track
 * is cleared and this GameObject is deactivated. Start fetches the shared system if it has none,
 * registers UpdateBalloonState as the change callback and runs it once. OnDisable and OnDestroy
 * remove the callback whenever a system is known. Deactivating the object runs OnDisable, and the
 * class has no OnEnable, so a later true value does not reach this controller until something
 * registers it again.
 */
using UnityEngine;
using Spine.Unity;
using ZalveTec.Expressions;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
    public class PruneIncHub_BalloonsAnimationController : MonoBehaviour
    {
        [SerializeField]
        SkeletonAnimation balloonSkeletonAnimation;

        [SerializeField]
        CBBoolExpressionData balloonsActiveExpression;

        [Header("Animations"), SerializeField, SpineAnimation(dataField = "balloonSkeletonAnimation")]
        string balloonsAnimation;

        /// <summary>
        /// Static and shared by every instance; this class is not a CBComponent, so the system
        /// comes from Start or from a direct RegisterSystem call.
        /// </summary>
        static ExpressionSystem expressionSystem;


        public void RegisterSystem(ExpressionSystem expressionSystem)
        {
            PruneIncHub_BalloonsAnimationController.expressionSystem = expressionSystem;
        }

        void Start()
        {
            if (expressionSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<ExpressionSystem>());
            }
            expressionSystem.RegisterExpressionChangedCallback(balloonsActiveExpression, UpdateBalloonState);
            UpdateBalloonState();
        }

        void UpdateBalloonState()
        {
            if (expressionSystem.Evaluate(balloonsActiveExpression))
            {
                BalloonsActive();
            }
            else
            {
                BalloonsInactive();
            }
        }

        /// <summary>
        /// Looping on track 0; calling it while already active restarts the clip.
        /// </summary>
        void BalloonsActive()
        {
            balloonSkeletonAnimation.AnimationState.SetAnimation(0, balloonsAnimation, true);
        }

        void BalloonsInactive()
        {
            balloonSkeletonAnimation.AnimationState.ClearTrack(0);
            gameObject.SetActive(false);
        }

        void OnDisable()
        {
            if (expressionSystem != null)
            {
                expressionSystem.DeregisterExpressionChangedCallback(balloonsActiveExpression, UpdateBalloonState);
            }
        }

        void OnDestroy()
        {
            if (expressionSystem != null)
            {
                expressionSystem.DeregisterExpressionChangedCallback(balloonsActiveExpression, UpdateBalloonState);
            }
        }
    }
}
