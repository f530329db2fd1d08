/*
 * Debug statements: an assert, an editor break and a log command. The log command reads its
 * message from a string action parameter and sends it to Debug.LogError, Debug.Log or
 * Debug.LogWarning according to the log level. When skipped, it still logs, so the message is not
 * lost. The assert stores the resolver it receives, and the break command's run and skip do
 * nothing.
 */
using UnityEngine;

namespace ZalveTec.Actions
{
    [CBStatementTooltip("Throws an exeption in case the check fails.", "Uses Debg.Assert() internally.")]
    [CBStatementMenuEntry("Debug/Assert")]
    public class CBAssertCommand : CBCommand
    {
        [SerializeField]
        private CBCondition condition;

        private IExposedPropertyTable resolver;

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            this.resolver = resolver;
        }

        public override void StartExecution()
        {
        }
    }

    [CBStatementTooltip("Pauses the Unity Editor and outputs the specified message to the console.","Does not work in builds.")]
    [CBStatementMenuEntry("Debug/Break")]
    public class CBDebugBreakCommand : CBCommand
    {
        [SerializeField]
        [CBActionParameterType(typeof(CBStringActionParameter))]
        private CBActionParameter message;

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }

        public override void StartExecution()
        {
        }

        public override void SkipExecution()
        {
        }
    }

    [CBStatementMenuEntry("Debug/Log")]
    [CBStatementTooltip("Outputs a message to the Unity console.","The appropriate Loglevel may be chosen from the the command's options.", "Uses Debug.Log, Debug.LogError and Debug.LogWarning internally.")]
    public class CBLogCommand : CBCommand
    {
        [SerializeField]
        [CBActionParameterType(typeof(CBStringActionParameter))]
        private CBActionParameter message;
        [SerializeField]
        private Utils.LogLevelEnum logLevel;

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }

        public override void StartExecution()
        {
            // The field is tagged for CBStringActionParameter, which is what this cast relies on;
            // with any other parameter type the as-cast yields null.
            CBStringActionParameter msg = message as CBStringActionParameter;

            // Error, Message and Warning map to their matching Debug calls; any other level falls
            // back to Debug.Log.
            switch (logLevel)
            {
                case Utils.LogLevelEnum.Error:
                    UnityEngine.Debug.LogError(msg.GetStringValue());
                    break;
                case Utils.LogLevelEnum.Message:
                    UnityEngine.Debug.Log(msg.GetStringValue());
                    break;
                case Utils.LogLevelEnum.Warning:
                    UnityEngine.Debug.LogWarning(msg.GetStringValue());
                    break;
                default:
                    UnityEngine.Debug.Log(msg.GetStringValue());
                    break;
            }
        }

        /// <summary>
        /// Skipping still logs, so the console output matches a normal run.
        /// </summary>
        public override void SkipExecution()
        {
            StartExecution();
        }
    }
}
