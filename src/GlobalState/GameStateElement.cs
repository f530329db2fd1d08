/*
 * Expression element that is true while the current game state has the same KeyId as the chosen
 * entry, and false when no entry is chosen.
 */
using ZalveTec.Databases;
using ZalveTec.Expressions;
using ZalveTec.Nodes;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.GlobalState {
    [CBExpressionMenuEntry("Global State/Game State")]
    public class GameStateElement : CBBoolElement, CBComponent<GlobalStateSystem> {
        [SerializeField]
        [CBDatabaseRefType(typeof(GameStateDatabase))]
        private CBDatabaseRef state;

        private static GlobalStateSystem globalStateSystem;

        public void RegisterSystem(GlobalStateSystem globalStateSystem) {
            // Qualified with the class name because the parameter hides the static field.
            GameStateElement.globalStateSystem = globalStateSystem;
        }

        [CBNodeOutput]
        public CBBoolElement Output() {
            return this;
        }

        public override bool GetValue() {

            // With no chosen ref it returns false without touching the system.
            if (state != null) {
            
                if (globalStateSystem == null) {
                    this.RegisterSystem(SystemManager.GetSystem<GlobalStateSystem>());
                }

                return state.KeyId == globalStateSystem.GetGameState().KeyId;

            }

            return false;
        }
    }
}
