/*
 * Commands that let one action start, stop or wait for another action through the shared
 * ActionSystem. Each command resolves its exposed CBBaseAction reference in ResolveReferences, so
 * that must run before StartExecution, SkipExecution or IsDone touch resolvedAction. Each command
 * class holds the system in its own static field. That field is filled from SystemManager on first
 * execution unless RegisterSystem set it earlier, and every instance of the class then shares it.
 * Whether the target has finished is judged by polling its IsActive.
 */
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Actions
{
    [CBStatementTooltip("Start another CBAction from this Action.","If wait is set to true, execution of this action will only resume after the called action has finished.")]
    [CBStatementMenuEntry("Actions/Start Action")]
    public class StartActionCommand : CBCommand, CBComponent<ActionSystem>
    {
        [SerializeField]
        private ExposedReference<CBBaseAction> action;
        private CBBaseAction resolvedAction;

        [SerializeField]
        private bool wait;

        /// <summary>
        /// Static, so one RegisterSystem call or the first lazy lookup serves every
        /// StartActionCommand instance.
        /// </summary>
        private static ActionSystem actionSystem;

        public void RegisterSystem(ActionSystem actionSystem)
        {
            StartActionCommand.actionSystem = actionSystem;
        }

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            resolvedAction = action.Resolve(resolver);
        }

        public override bool Wait()
        {
            return wait;
        }

        /// <summary>
        /// With wait off the command counts as finished at once. With wait on it stays pending
        /// while the target reports active: for example, wait true with the target still running
        /// gives false.
        /// </summary>
        public override bool IsDone()
        {
            if(!wait)
            {
                return true;
            }

            return !resolvedAction.IsActive();
        }

        public override void StartExecution()
        {
            // The lazy lookup covers a command that runs before any system registered itself with
            // this class.
            if(actionSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<ActionSystem>());
            }
            actionSystem.StartAction(resolvedAction);
        }

        /// <summary>
        /// Skipping asks the system to skip the target through SkipAction rather than starting it.
        /// </summary>
        public override void SkipExecution()
        {
            if (actionSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<ActionSystem>());
            }
            actionSystem.SkipAction(resolvedAction);
        }
    }

    [CBStatementTooltip("Quit another CBAction from this Action.")]
    [CBStatementMenuEntry("Actions/Stop Action")]
    public class StopActionCommand : CBCommand, CBComponent<ActionSystem>
    {
        [SerializeField]
        private ExposedReference<CBBaseAction> action;
        private CBBaseAction resolvedAction;

        /// <summary>
        /// This is a separate static from StartActionCommand's, so each class registers or looks up
        /// its system on its own.
        /// </summary>
        private static ActionSystem actionSystem;

        public void RegisterSystem(ActionSystem actionSystem)
        {
            StopActionCommand.actionSystem = actionSystem;
        }

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            resolvedAction = action.Resolve(resolver);
        }

        public override void StartExecution()
        {
            if (actionSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<ActionSystem>());
            }
            actionSystem.StopAction(resolvedAction);
        }
    }

    [CBStatementTooltip("Wait for a CBAction to finish.")]
    [CBStatementMenuEntry("Wait/Wait for Action")]
    [CBStatementMenuEntry("Actions/Wait for Action")]
    public class WaitForActionCommand : CBCommand
    {
        [SerializeField]
        private ExposedReference<CBBaseAction> action;
        private CBBaseAction resolvedAction;

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            resolvedAction = action.Resolve(resolver);
        }

        public override bool Wait()
        {
            return true;
        }

        /// <summary>
        /// Done as soon as the target is no longer active, which includes a target that was never
        /// started.
        /// </summary>
        public override bool IsDone()
        {
            return !resolvedAction.IsActive();
        }
    }
}
