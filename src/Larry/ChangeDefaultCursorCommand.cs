/*
 * A scripted command that makes a chosen cursors-database entry the cursor system's default. The
 * system is looked up through SystemManager on first execution unless one was registered
 * beforehand. Skipping the command runs it anyway, so the default still changes when a sequence is
 * skipped.
 */
using UnityEngine;
using UnityEngine.Playables;

using ZalveTec.Databases;
using ZalveTec.Nodes;
using ZalveTec.Actions;
using ZalveTec.Systems;

namespace ZalveTec.Larry {
    [CBStatementMenuEntry("Cursors/Change Default Cursor")]
    public class ChangeDefaultCursorCommand : CBCommand, CBComponent<CursorSystem> {
        [SerializeField]
        [CBDatabaseRefType(typeof(CursorsDatabase))]
        private CBDatabaseRef cursor;

        private CursorSystem cursorSystem;

        public void RegisterSystem(CursorSystem cursorSystem) {
            this.cursorSystem = cursorSystem;
        }

        /// <summary>
        /// Left empty: the only setting is a serialized database reference, so there is nothing to
        /// resolve.
        /// </summary>
        public override void ResolveReferences(IExposedPropertyTable resolver) {
        }

        /// <summary>
        /// The lookup runs only while the field is null; after that the stored system is reused.
        /// </summary>
        public override void StartExecution() {
            if(cursorSystem == null) {
                RegisterSystem(SystemManager.GetSystem<CursorSystem>());
            }
            cursorSystem.SetDefaultCursor(cursor);
        }

        public override void SkipExecution() {
            this.StartExecution();
        }
    }
}
