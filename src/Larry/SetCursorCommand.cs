/*
 * A scripted command that sets the cursor to a chosen cursors-database entry through the cursor
 * system. It applies the same change when skipped, so the cursor matches either way.
 */
using UnityEngine;
using UnityEngine.Playables;

using ZalveTec.Databases;
using ZalveTec.Nodes;
using ZalveTec.Actions;
using ZalveTec.Systems;

namespace ZalveTec.Larry {
    [CBStatementMenuEntry("Cursors/Set Cursor")]
    public class SetCursorCommand : CBCommand, CBComponent<CursorSystem> {
        [SerializeField]
        [CBDatabaseRefType(typeof(CursorsDatabase))]
        private CBDatabaseRef cursor;

        /// <summary>
        /// Static, so one registered or looked-up system serves every instance of this command.
        /// </summary>
        private static CursorSystem cursorSystem;

        public void RegisterSystem(CursorSystem cursorSystem) {
            SetCursorCommand.cursorSystem = cursorSystem;
        }

        /// <summary>
        /// Left empty: the cursor is a serialized database reference and needs no resolving.
        /// </summary>
        public override void ResolveReferences(IExposedPropertyTable resolver) {
        }

        public override void StartExecution() {
            if(cursorSystem == null) {
                RegisterSystem(SystemManager.GetSystem<CursorSystem>());
            }
            cursorSystem.SetCursor(cursor);
        }

        public override void SkipExecution() {
            this.StartExecution();
        }
    }
}
