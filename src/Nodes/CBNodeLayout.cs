/*
 * Shared layout values for drawing node windows: default size and position, GUILayout minimum-size
 * options, and the glyphs shown on input and output knobs.
 */
using UnityEngine;

namespace ZalveTec.Nodes
{
    public static class CBNodeLayout
    {
        public static float MinNodeWindowWidth = 200;
        public static float MinNodeWindowHeight = 50;
        public static float DefaultNodeX = 100;
        public static float DefaultNodeY = 100;

        /// <summary>
        /// Static initializers run in source order, so this rectangle must stay after the four
        /// values it reads. Later changes to those fields do not update it, and the same holds for
        /// the two GUILayout options.
        /// </summary>
        public static Rect DefaultNodeRect = new Rect(
            DefaultNodeX,
            DefaultNodeY,
            MinNodeWindowWidth,
            MinNodeWindowHeight);

        public static GUILayoutOption MinNodeWindowWidthOption =
            GUILayout.MinWidth(MinNodeWindowWidth);

        public static GUILayoutOption MinNodeWindowHeightOption =
            GUILayout.MinHeight(MinNodeWindowHeight);

        public static string InputKnobCaption = "⊙";
        public static string OutputKnobCaption = "➤";

        
    }
}
