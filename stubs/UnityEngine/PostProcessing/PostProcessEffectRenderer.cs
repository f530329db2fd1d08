// Stand-in for the post-processing package's effect renderer base (plain: nothing draws; the renderer is
// given its settings and a context whose command buffer records the blits).
namespace UnityEngine.Rendering.PostProcessing
{
    public abstract class PostProcessEffectRenderer<T> where T : PostProcessEffectSettings
    {
        public T settings { get; internal set; }

        /// <summary>Gives the renderer the settings it renders with (the stack does this before each render).</summary>
        public void SetSettings(PostProcessEffectSettings effectSettings)
        {
            settings = (T)effectSettings;
        }

        public abstract void Render(PostProcessRenderContext context);
    }
}
