/*
 * Pairs an easing type with a fade duration, 0.3 by default, and offers one lazily built shared
 * instance whose duration is zero.
 */
using UnityEngine;

using ZalveTec.Utils;

namespace ZalveTec.Larry
{
    [System.Serializable]
    public class AudioFadeConfig
    {
        private static AudioFadeConfig instant;

        public global::ZalveTec.Utils.Easing.Type Easing;
        public float Duration = 0.3f;

        public static AudioFadeConfig Instant
        {
            get
            {
                // Built on first access only. Every later call returns that same object, and its
                // Easing keeps the enum's default value.
                if (instant == null)
                {
                    instant = new AudioFadeConfig();
                    instant.Duration = 0f;
                }

                return instant;
            }
        }
    }
}
