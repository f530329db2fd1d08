/*
 * Timed wait statements that hold an action for a fixed or random number of seconds. Each sets a
 * countdown in StartExecution, subtracts Time.deltaTime in UpdateCommand, and reports done once
 * the countdown reaches zero or below. Skipping zeroes the countdown, so the next IsDone check
 * ends the wait.
 */
namespace ZalveTec.Actions
{
    using UnityEngine;

    [CBStatementMenuEntry("Wait/Wait")]
    [CBStatementTooltip("Halts execution of the cointaining CBAction for the specified time.")]
    public class CBWaitCommand : CBCommand
    {
        [SerializeField]
        [CBActionParameterType(typeof(CBFloatActionParameter))]
        private CBActionParameter waitParameter;

        /// <summary>
        /// Seconds left; set on start and reduced on each update.
        /// </summary>
        private float duration;

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }

        public override bool Wait()
        {
            return true;
        }

        public override bool IsDone()
        {
            // Overshooting counts as done. For example, 0.5 s with 0.2 s frames goes to 0.3, then
            // 0.1, then -0.1, and the wait ends after the third update.
            return duration <= 0;
        }

        public override void StartExecution()
        {
            duration = getDuration();
        }

        public override void SkipExecution()
        {
            duration = 0;
        }

        public override void UpdateCommand()
        {
            duration -= Time.deltaTime;
        }

        private float getDuration()
        {
            // A missing or differently typed parameter yields 0, which ends the wait at the first
            // check.
            var param = waitParameter as CBFloatActionParameter;

            if(param != null)
            {
                return param.GetFloatValue();                
            }

            return 0;
        }
    }

    [CBStatementTooltip("Halts execution of the cointaining CBAction for a random anmount of time within the range specified.")]
    [CBStatementMenuEntry("Wait/Wait Random")]
    public class WaitRandomCommand : CBCommand
    {
        [SerializeField]
        private float min;
        [SerializeField]
        public float max;

        private float timeToWait;

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }

        public override bool Wait()
        {
            return true;
        }

        public override void StartExecution()
        {
            // For example, min 1 and max 3 gives a wait anywhere from 1 to 3 seconds.
            timeToWait = UnityEngine.Random.Range(min, max);            
        }

        public override void SkipExecution()
        {
            timeToWait = 0;
        }

        public override bool IsDone()
        {
            // Same countdown rule as CBWaitCommand: at or below zero is done.
            return timeToWait <= 0;
        }

        public override void UpdateCommand()
        {
            timeToWait -= Time.deltaTime;
        }
    }
}
