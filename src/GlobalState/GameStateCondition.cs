/*
 * Condition that compares the current game state with a chosen database entry by KeyId. Setting
 * isEqualTo to false inverts it, so it tests for any other state.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.GlobalState {
    [CBConditionName("GlobalState/GameState")]
    public class GameStateCondition : CBCondition, CBComponent<GlobalStateSystem> {

        [SerializeField]
        [CBDatabaseRefType(typeof(GameStateDatabase))]
        private CBDatabaseRef gameState;

        [SerializeField]
        private bool isEqualTo;

        static GlobalStateSystem globalsSystem;

        public void RegisterSystem(GlobalStateSystem System) {
            globalsSystem = System;
        }

        public override bool GetValue() {

            if (globalsSystem == null) {
                RegisterSystem(SystemManager.GetSystem<GlobalStateSystem>());
            }

            // Compares by KeyId because the system stores its own copy of the reference, so the
            // two objects are never the same instance.
            return (globalsSystem.GetGameState().KeyId == gameState.KeyId) == isEqualTo;

        }
    }

}
