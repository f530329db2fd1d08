/*
 * Expression element giving whether input is enabled, read from the shared GlobalStateSystem on
 * each GetValue. It subscribes to no event, so a change shows only when the expression is
 * evaluated again.
 */
using ZalveTec.Expressions;
using ZalveTec.Nodes;
using ZalveTec.Systems;

namespace ZalveTec.GlobalState {
    [CBExpressionMenuEntry("Global State/Input Enabled")]
    public class InputStateElement : CBBoolElement, CBComponent<GlobalStateSystem> {
        private static GlobalStateSystem globalStateSystem;

        public void RegisterSystem(GlobalStateSystem globalStateSystem) {
            InputStateElement.globalStateSystem = globalStateSystem;
        }

        [CBNodeOutput]
        public CBBoolElement Output() {
            return this;
        }

        public override bool GetValue() {

            if (globalStateSystem == null) {
                this.RegisterSystem(SystemManager.GetSystem<GlobalStateSystem>());
            }

            return globalStateSystem.InputEnabled();
        }
    }
}
