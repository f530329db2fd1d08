// Stand-in for the post-processing package's render context and property sheets (plain: nothing draws;
// a sheet keeps the properties it is given and the command buffer records the blits).
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class PostProcessRenderContext
    {
        public PostProcessRenderContext()
        {
            propertySheets = new PropertySheetFactory();
            command = new CommandBuffer { name = "PostProcessing" };
        }

        public Camera camera { get; set; }
        public CommandBuffer command { get; set; }
        public RenderTargetIdentifier source { get; set; }
        public RenderTargetIdentifier destination { get; set; }
        public PropertySheetFactory propertySheets { get; private set; }
    }

    public sealed class PropertySheet
    {
        internal PropertySheet(Shader shader)
        {
            this.shader = shader;
            properties = new MaterialPropertyBlock();
        }

        public Shader shader { get; private set; }
        public MaterialPropertyBlock properties { get; private set; }
    }

    /// <summary>Hands out one sheet for each shader, kept from render to render.</summary>
    public sealed class PropertySheetFactory
    {
        private readonly Dictionary<Shader, PropertySheet> sheets = new Dictionary<Shader, PropertySheet>();

        public PropertySheet Get(Shader shader)
        {
            PropertySheet sheet;
            if (shader == null)
            {
                throw new System.ArgumentException("The shader must not be null", "shader");
            }
            if (!sheets.TryGetValue(shader, out sheet))
            {
                sheet = new PropertySheet(shader);
                sheets.Add(shader, sheet);
            }
            return sheet;
        }
    }

    public static class RuntimeUtilities
    {
        /// <summary>Records a full-screen blit with the sheet's properties as they are now.</summary>
        public static void BlitFullscreenTriangle(this CommandBuffer cmd, RenderTargetIdentifier source, RenderTargetIdentifier destination, PropertySheet propertySheet, int pass)
        {
            MaterialPropertyBlock snapshot = new MaterialPropertyBlock();
            MaterialProperties.CopyTo(propertySheet.properties.properties, snapshot.properties);
            cmd.blits.Add(new CommandBuffer.Blit(source, destination, propertySheet.shader, snapshot, pass));
        }
    }
}
