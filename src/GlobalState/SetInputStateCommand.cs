/*
 * Command that sets input to the configured enable state on the shared GlobalStateSystem.
 */
using ZalveTec.Actions;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.GlobalState {
    [CBStatementMenuEntry("Global/SetInputState")]
    public class SetInputStateCommand : CBCommand, CBComponent<GlobalStateSystem> {
        [SerializeField]
        private EnableStateEnum inputState;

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

            globalsSystem.SetInputState(inputState);
        }

        /// <summary>
        /// Skipping still applies the state, so a skipped command leaves input as if it had run.
        /// The system raises its input event on every call.
        /// </summary>
        public override void SkipExecution() {
            StartExecution();
        }
    }
}
