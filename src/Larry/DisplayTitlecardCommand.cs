/*
 * Shows a titlecard as a scripted command step by passing its serialized text and color database
 * references to the shared SubtitleSystem. That system is looked up from SystemManager the first
 * time any instance runs and is then kept in a static field.
 */
using UnityEngine;
using UnityEngine.Playables;
using ZalveTec.Databases;
using ZalveTec.Localisation;
using ZalveTec.StyleDef;
using ZalveTec.Systems;
using ZalveTec.Actions;

namespace ZalveTec.Larry {

    [CBStatementMenuEntry("Subtitles/Display Titlecard")]
    public class DisplayTitlecardCommand : CBCommand, CBComponent<SubtitleSystem> {
        /// <summary>
        /// These are keys into TextDatabase and ColorsDatabase, and this command passes them on
        /// unresolved.
        /// </summary>
        [SerializeField, CBDatabaseRefType(typeof(TextDatabase))] private CBDatabaseRef text = default;
        [SerializeField, CBDatabaseRefType(typeof(ColorsDatabase))] private CBDatabaseRef color = default;

        private static SubtitleSystem subtitleSystem;

        public void RegisterSystem(SubtitleSystem subtitleSystem) {
            DisplayTitlecardCommand.subtitleSystem = subtitleSystem;
        }

        public override void ResolveReferences(IExposedPropertyTable resolver) { }

        public override void StartExecution() {
            if (subtitleSystem == null) {
                RegisterSystem(SystemManager.GetSystem<SubtitleSystem>());
            }
            subtitleSystem.DisplayTitlecard(color, text);
        }

        /// <summary>
        /// Skipping runs the same call, so the titlecard still appears.
        /// </summary>
        public override void SkipExecution() {
            StartExecution();
        }
    }
}
