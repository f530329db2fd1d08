/*
 * A scripted command that asks the cursor system to reset the cursor, looking the system up on
 * first execution if none was registered. Skipping runs the same reset, so the cursor ends in the
 * same state whether the command plays or is skipped.
 */
using UnityEngine;
using UnityEngine.Playables;

using ZalveTec.Databases;
using ZalveTec.Nodes;
using ZalveTec.Actions;
using ZalveTec.Systems;

namespace ZalveTec.Larry {
    [CBStatementMenuEntry("Cursors/Reset Cursor")]
    public class ResetCursorCommand : CBCommand, CBComponent<CursorSystem> {
        private CursorSystem cursorSystem;

        public void RegisterSystem(CursorSystem cursorSystem) {
            this.cursorSystem = cursorSystem;
        }

        public override void ResolveReferences(IExposedPropertyTable resolver) {
        }

        public override void StartExecution() {
            if(cursorSystem == null) {
                RegisterSystem(SystemManager.GetSystem<CursorSystem>());
            }
            cursorSystem.ResetCursor();
        }

        public override void SkipExecution() {
            this.StartExecution();
        }
    }
}
