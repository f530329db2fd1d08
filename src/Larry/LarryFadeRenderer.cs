/*
 * Draws the fade as a post-process effect: each frame it fetches a property sheet for the fade
 * shader, fills it for the selected mode, and blits source to destination with that sheet.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
    /// <summary>
    /// Larry fade renderer.
    /// </summary>
	public sealed class LarryFadeRenderer : PostProcessEffectRenderer<LarryFade>
	{
		public override void Render(PostProcessRenderContext context)
		{
			var sheet = context.propertySheets.Get(Shader.Find("Hidden/LarryFade"));
			switch(settings.mode.value)	
			{
				case LarryFadeModeEnum.Simple:
					prepareSimpleFadeSheet(sheet);
					break;
				case LarryFadeModeEnum.Mask:
					prepareLarryFadeSheet(sheet);
					break;
			}

            // The mode's numeric value selects the shader pass, so the enum values must line up
            // with the pass order.
            context.command.BlitFullscreenTriangle(context.source, context.destination, sheet, (int)settings.mode.value);
		}

		private void prepareSimpleFadeSheet(PropertySheet sheet)
		{
			sheet.properties.SetColor("_Color", settings.color);
			sheet.properties.SetFloat("_Alpha", settings.progress);
		}

		private void prepareLarryFadeSheet(PropertySheet sheet)
		{
			sheet.properties.SetColor("_Color", settings.color);
			// Without a mask texture, mask mode sets only the color.
			if (settings.mask.value != null)
			{
				sheet.properties.SetTexture("_MaskTex", settings.mask);
				sheet.properties.SetVector("_MaskTex_ST", settings.maskTransform);
			}
		}
	}
}
