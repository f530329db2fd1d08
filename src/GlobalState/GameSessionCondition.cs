/*
 * Condition that is true when the session's running state matches the configured flag. Setting
 * running to false tests for no session.
 */
using ZalveTec.Actions;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.GlobalState {
    [CBConditionName("GlobalState/Game Session")]
    public class GameSessionCondition : CBCondition, CBComponent<GlobalStateSystem> {

        static GlobalStateSystem globalsSystem;
        [SerializeField]
        bool running;

        public void RegisterSystem(GlobalStateSystem System) {
            globalsSystem = System;
        }

        public override bool GetValue() {

            if (globalsSystem == null) {
                RegisterSystem(SystemManager.GetSystem<GlobalStateSystem>());
            }

            RegisterSystem(SystemManager.GetSystem<GlobalStateSystem>());

            // Comparing with the serialized flag lets one condition class test either state.
            return globalsSystem.IsGameSessionRunning() == running;

        }
    }
}
