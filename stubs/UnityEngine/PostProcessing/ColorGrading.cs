// Stand-in for the post-processing package's colour grading settings (plain: the parameters the game sets).
using System;

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable]
    public sealed class ColorGrading : PostProcessEffectSettings
    {
        public FloatParameter brightness = new FloatParameter { value = 0f };
    }
}
