/*
 * Command that marks a game session as running on the shared GlobalStateSystem and raises the
 * session event on each execution. Unlike the input and pause commands, it does not override
 * SkipExecution.
 */
using ZalveTec.Actions;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.GlobalState {
    [CBStatementMenuEntry("Global/Start Game Session")]
    public class StartGameSessionCommand : CBCommand, CBComponent<GlobalStateSystem> {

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

            globalsSystem.StartGameSession();
        }
    }
}
