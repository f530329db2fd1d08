/*
 * A console command that starts an action by the name of its GameObject. The ActionSystem is
 * cached in a static field the first time Execute finds it unset.
 */
using ZalveTec.Systems;
using ZalveTec.Utils;
using ZalveTec.DebugConsole;
using UnityEngine;

namespace ZalveTec.Actions
{
    [CBDebugCommandName("startaction")]
    [CBDebugCommandHelpString("Starts and action from the current scene.")]
    public class StartActionDebugCommand : DebugCommand, CBComponent<ActionSystem>
    {
        [CBDebugCommandParameter]
        string actionName;

        private static ActionSystem actionSystem;
        
        public void RegisterSystem(ActionSystem actionSystem)
        {
            StartActionDebugCommand.actionSystem = actionSystem;
        }
        
        public override void Execute(ConsoleController controller)
        {
            if (actionSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<ActionSystem>());
            }

            // GameObject.Find searches only active objects and returns the first one with that
            // name. The action component is then read from that object.
            GameObject obj = GameObject.Find(actionName);
            CBBaseAction action = obj.GetComponent<CBBaseAction>();
            actionSystem.StartAction(action);
        }
    }
}
