/*
 * Command that asks the shared FadeSystem to fade in or out, using its own duration and colour
 * settings. Finishing or skipping the command restarts the same fade with zero duration, so it
 * ends at once.
 */
using System.Collections;
using ZalveTec.Actions;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Fade {

    [CBStatementMenuEntry("Global/Camera/Fade Camera")]
    public class FadeCameraCommand : CBCommand, CBComponent<FadeSystem> {

        [SerializeField]
        ZalveTec.Utils.InOutEnum FadeType;

        public FadeDurationConfig DurationConf;
        public FadeColorConfig ColorConf;

        [SerializeField]
        private bool wait;

        IEnumerator fadeOperation;

        /// <summary>
        /// Static, so one registration serves every instance. It is looked up from SystemManager on
        /// first start or finish.
        /// </summary>
        static FadeSystem fadeSystem;

        public void RegisterSystem(FadeSystem System) {
            fadeSystem = System;
        }

        public override void ResolveReferences(IExposedPropertyTable resolver) {

        }

        public override bool Wait() {
            return wait;
        }

        /// <summary>
        /// Reads the static system without the lookup, so StartExecution or FinishExecution has to
        /// run first.
        /// </summary>
        public override bool IsDone() {
            return !fadeSystem.IsFading();
        }

        public override void StartExecution() {
            if (fadeSystem == null) {
                RegisterSystem(SystemManager.GetSystem<FadeSystem>());
            }
            fadeSystem.StartFadeOperation(FadeType, DurationConf, ColorConf);
        }

        /// <summary>
        /// Restarting with the Instant config stops any running fade coroutine and puts progress
        /// straight on its target.
        /// </summary>
        public override void FinishExecution() {
            if (fadeSystem == null) {
                RegisterSystem(SystemManager.GetSystem<FadeSystem>());
            }
            fadeSystem.StartFadeOperation(FadeType, FadeDurationConfig.Instant, ColorConf);
        }

        public override void SkipExecution() {
            FinishExecution();
        }
    }

}
