/*
 * Command that pauses or unpauses the game by setting the configured pause state, where Enable
 * means paused.
 */
using ZalveTec.Actions;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.GlobalState {
    [CBStatementMenuEntry("Global/Set Pause State")]
    public class SetPauseStateCommand : CBCommand, CBComponent<GlobalStateSystem> {
        [SerializeField]
        private EnableStateEnum pauseState;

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

            globalsSystem.SetPauseState(pauseState);

        }

        /// <summary>
        /// Skipping applies the state too, so a skipped command still leaves the intended pause
        /// state. The change event fires on every call.
        /// </summary>
        public override void SkipExecution() {
            StartExecution();
        }
    }
}
