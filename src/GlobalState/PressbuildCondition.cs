/*
 * Condition that returns the system's press build flag, a serialized setting on GlobalStateSystem.
 * The static system is looked up on the first call.
 */
using ZalveTec.Actions;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.GlobalState {
    [CBConditionName("GlobalState/PressBuild")]
    public class PressbuildCondition : CBCondition, CBComponent<GlobalStateSystem> {
        static GlobalStateSystem globalsSystem;

        public void RegisterSystem(GlobalStateSystem System) {
            globalsSystem = System;
        }

        public override bool GetValue() {

            if (globalsSystem == null) {
                RegisterSystem(SystemManager.GetSystem<GlobalStateSystem>());
            }

            return globalsSystem.IsPressBuild();

        }
    }
}
