/*
 * Condition that is true when the pause state equals the configured value, so Enable tests for
 * paused and Disable for running. The static system is looked up on first use.
 */
using ZalveTec.Actions;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.GlobalState {
    [CBConditionName("GlobalState/PauseState")]
    public class PauseStateCondition : CBCondition, CBComponent<GlobalStateSystem> {
        [SerializeField]
        private EnableStateEnum state;

        static GlobalStateSystem globalsSystem;

        public void RegisterSystem(GlobalStateSystem System) {
            globalsSystem = System;
        }

        public override bool GetValue() {

            if (globalsSystem == null) {
                RegisterSystem(SystemManager.GetSystem<GlobalStateSystem>());
            }

            return globalsSystem.GetPauseState() == state;

        }

    }
}
