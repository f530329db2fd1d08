/*
 * Command that sets the global game state to the chosen database entry.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.GlobalState {
    [CBStatementMenuEntry("Global/Set GameState")]
    public class SetGameStateCommand : CBCommand, CBComponent<GlobalStateSystem> {
        [SerializeField]
        [CBDatabaseRefType(typeof(GameStateDatabase))]
        private CBDatabaseRef gameState;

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

            // A null ref, or one with the current KeyId, changes nothing and raises no event.
            // Otherwise GameStateChangedEvent fires with a new copy of the ref.
            globalsSystem.SetGameState(gameState);

        }
    }
}
