/*
 * Command that ends the game session on the shared GlobalStateSystem. That clears the running flag
 * and raises the session event, even if no session was running.
 */
using ZalveTec.Actions;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.GlobalState {
    [CBStatementMenuEntry("Global/Finish Game Session")]
    public class FinishGameSessionCommand : CBCommand, CBComponent<GlobalStateSystem> {

        /// <summary>
        /// Static and shared by all instances, looked up on first execution.
        /// </summary>
        static GlobalStateSystem globalsSystem;

        public void RegisterSystem(GlobalStateSystem System) {
            globalsSystem = System;
        }

        public override void ResolveReferences(IExposedPropertyTable resolver) {

        }

        public override void StartExecution() {

            if (globalsSystem == null) {
                RegisterSystem(SystemManager.GetSystem<GlobalStateSystem>());
            }

            globalsSystem.FinishGameSession();

        }
    }
}
