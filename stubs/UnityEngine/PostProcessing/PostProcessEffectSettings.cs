// Stand-in for the post-processing package's effect settings (real: the parameters a profile holds for one
// effect, read back by the game and by the effect's renderer).
using System;

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable]
    public class PostProcessEffectSettings : ScriptableObject
    {
        /// <summary>Whether the effect is shown in the profile; AddSettings switches it on.</summary>
        public bool active = true;

        /// <summary>Whether the effect renders.</summary>
        public BoolParameter enabled = new BoolParameter { value = false, overrideState = true };

        public virtual bool IsEnabledAndSupported(PostProcessRenderContext context)
        {
            return active && enabled.value;
        }
    }
}
