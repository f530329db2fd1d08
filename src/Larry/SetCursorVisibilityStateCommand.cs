/*
 * A scripted command that passes its configured visibility state to the cursor system. Skipping
 * applies it too, so the visibility ends the same either way.
 */
using UnityEngine;
using UnityEngine.Playables;

using ZalveTec.Databases;
using ZalveTec.Nodes;
using ZalveTec.Actions;
using ZalveTec.Systems;

namespace ZalveTec.Larry {
    [CBStatementMenuEntry("Cursors/Change Cursor Visibility")]
    public class SetCursorVisibilityStateCommand : CBCommand, CBComponent<CursorSystem> {
        [SerializeField]
        private Utils.VisibilityStateEnum visibilityState;

        /// <summary>
        /// Shared by every instance; the first execution that finds it null looks it up through
        /// SystemManager and keeps it for all later executions.
        /// </summary>
        private static CursorSystem cursorSystem;

        public void RegisterSystem(CursorSystem cursorSystem) {
            SetCursorVisibilityStateCommand.cursorSystem = cursorSystem;
        }

        /// <summary>
        /// Left empty: the command holds only a serialized enum.
        /// </summary>
        public override void ResolveReferences(IExposedPropertyTable resolver) {
        }

        public override void StartExecution() {
            if(cursorSystem == null) {
                RegisterSystem(SystemManager.GetSystem<CursorSystem>());
            }
            cursorSystem.SetVisibility(visibilityState);
        }

        public override void SkipExecution() {
            this.StartExecution();
        }
    }
}
