/*
 * Mecanim commands that play or cross-fade an Animator state, set parameters or triggers, and
 * enable or disable an Animator. The play and cross-fade commands keep an enumerator from the
 * WaitForState extension. They advance it one step on each IsDone call and treat its end as the
 * animation being finished. Parameter and trigger commands act through their own reference
 * objects, so their ResolveReferences are empty and they report done immediately.
 */
using System.Collections;
using ZalveTec.Extensions;
using ZalveTec.References;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Actions
{
    [CBStatementTooltip("Cross fade to an Animation",
        "The target animation has to be contained in an Animator Controller.", 
        "It is possible to wait for the end of the animation before resuming execution of the enclosing SCLAction.")]
    [CBStatementMenuEntry("Animation/Crossfade")]
    public class CrossFadeAnimationCommand : CBCommand
    {
        [SerializeField]
        private ExposedAnimatorStateRef animatorState;
        [SerializeField]
        private float duration;
        [SerializeField]
        private bool wait;

        /// <summary>
        /// Null until StartExecution finds an Animator; while it is null, IsDone reports done at
        /// once.
        /// </summary>
        private IEnumerator waitEnumerator;

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            animatorState.ResolveReferences(resolver);
        }

        public override bool Wait()
        {
            return wait;
        }

        public override bool IsDone()
        {
            // Each call advances the enumerator by one step, so IsDone has a side effect: two
            // calls in one frame advance two steps. It reports done when the enumerator is null or
            // exhausted.
            return waitEnumerator == null || !waitEnumerator.MoveNext();
        }

        public override void StartExecution()
        {
            // With no Animator nothing plays, and waitEnumerator keeps its previous value, which
            // is null on a fresh command.
            if (animatorState.Animator != null)
            {
                animatorState.Animator.CrossFade(animatorState.State, animatorState.Layer, duration);
                waitEnumerator = animatorState.Animator.WaitForState(animatorState.State, animatorState.Layer);
            }
        }
    }

    [CBStatementMenuEntry("Animation/Play Animation")]
    [CBStatementTooltip("Plays an Animation", 
        "The target animation has to be contained in an Animator Controller.", 
        "It is possible to wait for the end of the animation before resuming execution of the enclosing CBAction.")]
    public class PlayAnimationCommand : CBCommand
    {
        [SerializeField]
        private ExposedAnimatorStateRef animatorState;
        [SerializeField]
        private bool wait;

        private IEnumerator waitEnumerator;

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            animatorState.ResolveReferences(resolver);
        }

        public override bool Wait()
        {
            return wait;
        }

        public override bool IsDone()
        {
            // Same stepping rule as the cross-fade command: every IsDone call moves the wait
            // enumerator forward once.
            return waitEnumerator == null || !waitEnumerator.MoveNext();
        }

        public override void StartExecution()
        {
            if(animatorState.Animator != null)
            {
                animatorState.Animator.Play(animatorState.State, animatorState.Layer);
                waitEnumerator = animatorState.Animator.WaitForState(animatorState.State, animatorState.Layer);
            }
        }

        public override void SkipExecution()
        {
            // Skipping still plays the state so the Animator ends up in it, then drops the
            // enumerator so IsDone reports done immediately instead of following playback.
            StartExecution();
            waitEnumerator = null;
        }
    }

    [CBStatementTooltip("Sets an animation parameter.", 
        "Works for any kind of Mecanim parameter contained in the specified Animator Controller.")]
    [CBStatementMenuEntry("Animation/Set Animation Parameter")]
    public class SetAnimationParameterCommand : CBCommand
    {
        [SerializeField]
        private AnimationParameterRef parameter;

        [SerializeField]
        private Variant value;

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }

        /// <summary>
        /// Setting a parameter takes effect at once, so the command is always done.
        /// </summary>
        public override bool IsDone()
        {
            return true;
        }

        public override void StartExecution()
        {
            // A missing reference only logs a warning and sets nothing.
            if(parameter == null)
            {
                UnityEngine.Debug.LogWarning("Set Animation Trigger was called, but no animator component was assigned");
                return;
            }

            // Only Bool, Float and Int variants are applied, and any other variant type is ignored
            // silently. For example, a Float variant holding 0.5 calls the float overload of
            // SetValue with 0.5.
            switch (value.ValueType)
            {
                case VariantTypeEnum.Bool:
                    parameter.SetValue(value.BoolValue);
                    break;
                case VariantTypeEnum.Float:
                    parameter.SetValue(value.FloatValue);
                    break;
                case VariantTypeEnum.Int:
                    parameter.SetValue(value.IntValue);
                    break;
                default:
                    break;
            }
        }
    }

    [CBStatementTooltip("Sets an animation trigger.", 
        "Works for any Mecanim trigger contained in the specified Animator Controller.")]
    [CBStatementMenuEntry("Animation/Set Animation Trigger")]
    public class SetAnimationTriggerCommand : CBCommand
    {
        [SerializeField]
        private AnimationTriggerRef triggerRef;

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }

        public override bool IsDone()
        {
            return true;
        }

        public override void StartExecution()
        {
            triggerRef.SetTrigger();
        }
    }

    [CBStatementTooltip("Activates or Deactivates an Animator Component.")]
    [CBStatementMenuEntry("Animation/Set Animator State")]
    public class SetAnimatorStateCommand : CBCommand
    {
        [SerializeField]
        private ExposedReference<Animator> animator;
        /// <summary>
        /// Filled by ResolveReferences; StartExecution and SkipExecution use it without a null
        /// check.
        /// </summary>
        private Animator resolvedAnimator;
        [SerializeField]
        private EnableStateEnum state;

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            resolvedAnimator = animator.Resolve(resolver);
        }

        public override void StartExecution()
        {
            // Enable turns the Animator on; every other enum value turns it off.
            if (state == EnableStateEnum.Enable)
            {
                resolvedAnimator.enabled = true;
            }
            else
            {
                resolvedAnimator.enabled = false;
            }
        }

        public override void SkipExecution()
        {
            // Skipping applies the same enabled state as a normal run.
            if (state == EnableStateEnum.Enable)
            {
                resolvedAnimator.enabled = true;
            }
            else
            {
                resolvedAnimator.enabled = false;
            }
        }
    }

    [CBStatementTooltip("Halts execution of the cointaining SCLAction until the specified animation has finished playing.", 
        "The target animation has to be contained in an Animator Controller.")]
    [CBStatementMenuEntry("Animation/Wait for Animation")]
    [CBStatementMenuEntry("Wait/Wait for Animation")]
    public class WaitForAnimationCommand : CBCommand
    {
        [SerializeField]
        private AnimatorStateRef animationRef;

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }

        /// <summary>
        /// Always reports that it waits; IsDone returns true, so the wait ends at the first check.
        /// </summary>
        public override bool Wait()
        {
            return true;
        }

        public override bool IsDone()
        {
            return true;
        }
    }
}
