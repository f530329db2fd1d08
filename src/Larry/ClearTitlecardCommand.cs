/*
 * Clears the titlecard as a scripted command step by calling the shared SubtitleSystem, which is
 * looked up from SystemManager the first time it is needed.
 */
using UnityEngine;
using UnityEngine.Playables;
using ZalveTec.Systems;
using ZalveTec.Actions;

namespace ZalveTec.Larry {

    [CBStatementMenuEntry("Subtitles/Clear Titlecard")]
    public class ClearTitlecardCommand : CBCommand, CBComponent<SubtitleSystem> {
        /// <summary>
        /// Static, so one lookup serves every instance of this command.
        /// </summary>
        private static SubtitleSystem subtitleSystem;

        public void RegisterSystem(SubtitleSystem subtitleSystem) {
            ClearTitlecardCommand.subtitleSystem = subtitleSystem;
        }

        public override void ResolveReferences(IExposedPropertyTable resolver) { }

        public override void StartExecution() {
            if (subtitleSystem == null) {
                RegisterSystem(SystemManager.GetSystem<SubtitleSystem>());
            }
            subtitleSystem.ClearTitlecard();
        }

        /// <summary>
        /// Skipping makes the same call, so a skipped sequence still leaves no titlecard on screen.
        /// </summary>
        public override void SkipExecution() {
            StartExecution();
        }
    }
}
