using ZalveTec.Actions;
using ZalveTec.Inventories;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.GlobalState {
    /// <summary>
    /// Script command that enables or disables player input globally.
    /// </summary>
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

        /// <summary>
        /// Uses the static reference as already registered; it is not looked up here.
        /// </summary>
        public override void StartExecution() {
            globalsSystem.SetInputState(inputState);
        }

        /// <summary>
        /// Skipping still applies the state, so input is left as the sequence intends.
        /// </summary>
        public override void SkipExecution() {
            StartExecution();
        }
    }
}
