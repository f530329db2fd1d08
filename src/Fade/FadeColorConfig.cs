/*
 * Colour choice for a fade. Color is used only when OverrideColor is set.
 */
using UnityEngine;

namespace ZalveTec.Fade {
    [System.Serializable]
    public class FadeColorConfig {
        public bool OverrideColor;
        public Color Color = Color.black;
    }
}
