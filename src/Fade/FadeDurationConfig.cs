/*
 * Duration choice for a fade. Duration replaces the system default only when OverrideDuration is
 * set.
 */
using System;

namespace ZalveTec.Fade {
    [Serializable]
    public class FadeDurationConfig {
        private static FadeDurationConfig instantFadeConfig;
        public bool OverrideDuration;
        public float Duration;

        public FadeDurationConfig(bool overrideDuration, float duration) {
            this.OverrideDuration = overrideDuration;
            this.Duration = duration;
        }

        /// <summary>
        /// Shared config, created on first use, with override on and zero duration. The fade loop
        /// skips straight to its target with it.
        /// </summary>
        public static FadeDurationConfig Instant {
            get {
                if (instantFadeConfig == null) {
                    instantFadeConfig = new FadeDurationConfig(true, 0.0f);
                }
                return instantFadeConfig;
            }
        }
    }

}
