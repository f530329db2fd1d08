/*
 * Expression element that is true while the game is paused, read from the shared GlobalStateSystem
 * on each GetValue. It registers no event handler, so its value updates only when the expression
 * is evaluated again.
 */
using ZalveTec.Expressions;
using ZalveTec.Nodes;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.GlobalState {
    [CBExpressionMenuEntry("Global State/Game Paused")]
    public class PauseStateElement : CBBoolElement, CBComponent<GlobalStateSystem> {
        private static GlobalStateSystem globalStateSystem;

        public void RegisterSystem(GlobalStateSystem System) {
            globalStateSystem = System;
        }

        [CBNodeOutput]
        public CBBoolElement Output() {
            return this;
        }

        public override bool GetValue() {

            if (globalStateSystem == null) {
                this.RegisterSystem(SystemManager.GetSystem<GlobalStateSystem>());
            }

            return globalStateSystem.IsGamePaused();
        }
    }
}
