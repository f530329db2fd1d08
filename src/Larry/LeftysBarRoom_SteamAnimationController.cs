/*
 * Plays a one-shot Spine steam clip together with a sound effect at random 5 to 17 second
 * intervals, but only while a brewery expression evaluates true. Update evaluates that expression
 * every frame and freezes the countdown while it is false, so the remaining time carries over once
 * it turns true again. Both systems are static and are looked up through SystemManager in Start
 * when not already registered.
 */
using ZalveTec.Expressions;
using ZalveTec.Systems;
using Spine.Unity;
using UnityEngine;

namespace ZalveTec.Larry
{
    public class LeftysBarRoom_SteamAnimationController : MonoBehaviour,
        CBComponent<AudioSystem>
    {
        [SerializeField] private SkeletonAnimation steamSkeletonAnimation;

        [Header("Animations")]
        [SerializeField, SpineAnimation(dataField = "steamSkeletonAnimation")] private string steamAnimation;

        [SerializeField] private CBBoolExpressionData breweryStateExpression;

        [Header("SFX")]
        [SerializeField] private AudioClip steamSFX;

        private static ExpressionSystem expressionSystem;
        private static AudioSystem audioSystem;
        private float timer;

        public void RegisterSystem(ExpressionSystem expressionSystem)
        {
            LeftysBarRoom_SteamAnimationController.expressionSystem = expressionSystem;
        }

        public void RegisterSystem(AudioSystem audioSystem)
        {
            LeftysBarRoom_SteamAnimationController.audioSystem = audioSystem;
        }

        void Start()
        {
            if (expressionSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<ExpressionSystem>());
            }

            if (audioSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<AudioSystem>());
            }

            SetTimer();
        }

        void Update()
        {
            // Evaluated each frame; for example, with 3 seconds left when it turns false, the
            // steam fires 3 seconds after it becomes true again.
            if (expressionSystem.Evaluate(breweryStateExpression))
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
        }

        private void PlaySteamAnimation()
        {
            steamSkeletonAnimation.AnimationState.SetAnimation(0, steamAnimation, false);
            // The sound starts in the same frame as the clip, through the shared AudioSystem.
            audioSystem.PlaySFX(steamSFX);
        }

        private void SetTimer()
        {
            timer = Random.Range(5f, 17f);
        }
    }
}
