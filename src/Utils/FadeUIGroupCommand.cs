/*
 * Fades a CanvasGroup's alpha in (0 to 1) or out (1 to 0) over duration seconds as a command step,
 * starting from whatever alpha the group already has.
 */
using ZalveTec.Actions;
using UnityEngine;
using UnityEngine.Playables;

namespace ZalveTec.Utils
{
    [CBStatementMenuEntry("Global/UI/Fade UI Group")]
    public class FadeUIGroupCommand : CBCommand
    {
        [SerializeField]
        ExposedReference<CanvasGroup> group;
        CanvasGroup resolvedGroup;
        [SerializeField]
        InOutEnum fadeType;
        [SerializeField]
        float duration;
        [SerializeField]
        bool wait;

        float currentDuration;

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            resolvedGroup = group.Resolve(resolver);
        }
        public override bool Wait()
        {
            return wait;
        }

        public override bool IsDone()
        {
            // A missing group counts as done at once. With duration 0 the command is done before
            // any update, so only FinishExecution sets the alpha.
            return resolvedGroup == null || currentDuration >= duration;
        }

        public override void StartExecution()
        {
            currentDuration = 0;
            if (resolvedGroup != null)
            {
                // Starts the clock partway along the fade. For example, fading in over 2 seconds
                // from alpha 0.5 counts 1 second as already elapsed, so only the remaining second
                // is animated.
                currentDuration = Mathf.InverseLerp(getStartAlpha(), getTargetAlpha(), resolvedGroup.alpha) * duration;
            }
        }

        public override void FinishExecution()
        {
            currentDuration = duration;
            if (resolvedGroup != null)
            {
                // Snaps alpha straight to the target, also with duration zero.
                resolvedGroup.alpha = getTargetAlpha();
            }
        }

        public override void SkipExecution()
        {
            FinishExecution();
        }

        public override void UpdateCommand()
        {
            currentDuration += Time.deltaTime;
            if (resolvedGroup != null && duration > 0)
            {
                // Mathf.Lerp clamps its factor, so a frame that overshoots the duration still
                // lands exactly on the target; the duration check above keeps this from dividing
                // by zero.
                resolvedGroup.alpha = Mathf.Lerp(getStartAlpha(), getTargetAlpha(), (currentDuration) / duration);
            }
        }

        float getStartAlpha() => fadeType == InOutEnum.In ? 0 : 1;
        float getTargetAlpha() => fadeType == InOutEnum.In ? 1 : 0;
    }
}
