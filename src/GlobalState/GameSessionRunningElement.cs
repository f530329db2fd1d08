/*
 * Expression element whose value is whether a game session is running. Initialize subscribes to
 * the system's session event and marks the owning expression dirty on each change, so the
 * expression re-evaluates. DeInitialize removes that subscription. GetValue reads the current flag
 * from the shared static system.
 */
using ZalveTec.Expressions;
using ZalveTec.Nodes;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.GlobalState {
    [CBExpressionMenuEntry("Global State/Game Session Running")]
    public class GameSessionRunningElement : CBBoolElement, CBComponent<GlobalStateSystem> {

        private static GlobalStateSystem globalStateSystem;

        public void RegisterSystem(GlobalStateSystem System) {
            globalStateSystem = System;
        }

        /// <summary>
        /// Exposes this element itself as its node output.
        /// </summary>
        [CBNodeOutput]
        public CBBoolElement Output() {
            return this;
        }

        public override void Initialize() {

            if (globalStateSystem == null) {
                this.RegisterSystem(SystemManager.GetSystem<GlobalStateSystem>());
            }

            globalStateSystem.GameSessionStateChangedEvent += this.onGameSessionStateChangedEvent;

        }

        public override void DeInitialize() {

            if (globalStateSystem == null) {
                this.RegisterSystem(SystemManager.GetSystem<GlobalStateSystem>());
            }

            globalStateSystem.GameSessionStateChangedEvent -= this.onGameSessionStateChangedEvent;

        }

        /// <summary>
        /// The event argument is ignored, because GetValue reads the flag again when the expression
        /// re-evaluates.
        /// </summary>
        void onGameSessionStateChangedEvent(bool gameSessionRunning) {
            this.expr.SetExpressionDirty();
        }

        public override bool GetValue() {

            if (globalStateSystem == null) {
                this.RegisterSystem(SystemManager.GetSystem<GlobalStateSystem>());
            }

            return globalStateSystem.IsGameSessionRunning();
        }
    }
}
