/*
 * Commands for the legacy Animation component, each working through an ExposedLegacyAnimationRef
 * whose ResolveReferences must run before play, stop or the playing check. The play and wait
 * commands start the animation in StartExecution and report done once it is no longer playing. The
 * stop command stops it, and does the same when skipped. Skipping a play or wait command does
 * nothing.
 */
using ZalveTec.Extensions;
using ZalveTec.References;
using UnityEngine;

namespace ZalveTec.Actions
{
    [CBStatementMenuEntry("Animation/Play Legacy Animation")]
    public class PlayLegacyAnimationCommand : CBCommand
    {
        [SerializeField]
        private ExposedLegacyAnimationRef animationRef;
        [SerializeField]
        private bool wait;

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            animationRef.ResolveReferences(resolver);
        }

        public override bool Wait()
        {
            return wait;
        }

        /// <summary>
        /// Completion comes from the animation state alone, whatever wait is set to; wait only
        /// reports whether the statement is meant to hold.
        /// </summary>
        public override bool IsDone()
        {
            return !animationRef.IsPlaying();
        }

        public override void StartExecution()
        {
            animationRef.Play();
        }

        public override void SkipExecution()
        {
        }
    }

    [CBStatementMenuEntry("Animation/Stop Legacy Animation")]
    public class StopLegacyAnimationCommand : CBCommand
    {
        [SerializeField]
        private ExposedLegacyAnimationRef animationRef;

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            animationRef.ResolveReferences(resolver);
        }

        public override void StartExecution()
        {
            Debug.Log("Stop animation command");
            animationRef.Stop();
        }

        /// <summary>
        /// Skipping still stops the animation, so the end state matches a normal run.
        /// </summary>
        public override void SkipExecution()
        {
            StartExecution();
        }
    }

    [CBStatementMenuEntry("Animation/Wait for Legacy Animation")]
    [CBStatementMenuEntry("Wait/Wait for Legacy Animation")]
    public class WaitForLegacyAnimationCommand : CBCommand
    {
        [SerializeField]
        private ExposedLegacyAnimationRef animationRef;

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            animationRef.ResolveReferences(resolver);
        }

        /// <summary>
        /// Always reports that it waits; IsDone then follows the animation started in
        /// StartExecution until it stops playing.
        /// </summary>
        public override bool Wait()
        {
            return true;
        }

        public override bool IsDone()
        {
            return !animationRef.IsPlaying();
        }

        public override void StartExecution()
        {
            animationRef.Play();
        }

        public override void SkipExecution()
        {
        }
    }
}
