using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
    /// <summary>
    /// Larry fade.
    /// </summary>
	[Serializable]
	[PostProcess(typeof(LarryFadeRenderer), PostProcessEvent.AfterStack, "Larry/Fade", true)]
	public sealed class LarryFade : PostProcessEffectSettings
	{
        /// <summary>
        /// The mode.
        /// </summary>
        public LarryFadeModeParameter mode = new LarryFadeModeParameter { value = LarryFadeModeEnum.Simple };
        /// <summary>
        /// The color.
        /// </summary>
        public ColorParameter color = new ColorParameter { value = Color.black };
        /// <summary>
        /// The mask.
        /// </summary>
        public TextureParameter mask = new TextureParameter();
        /// <summary>
        /// The center.
        /// </summary>
        public Vector2Parameter center = new Vector2Parameter { value = Vector2.zero };

        /// <summary>
        /// The progress.
        /// </summary>
        [Range(0.0f, 1.0f)]
        public FloatParameter progress = new FloatParameter { value = 0.0f };
			
		static readonly Vector2 halfVector = Vector2.one * 0.5f;
		static readonly Easing.Function easingFunction = Easing.GetFunction(Easing.Type.EaseOutQuad);

		public Vector4 maskTransform
		{
			get
			{
				// Eased progress shrinks the scale from 10 toward 0; at progress 0 the scale is
				// 10, at progress 0.5 the eased value is 0.75 and the scale is 2.5.
				var scale = Mathf.Max((1.0f - easingFunction(0, 1, progress)) * 10.0f, 1e-4f);
				// At progress 1 the scale is held at a small positive floor, so invScale and offset stay finite.
				var invScale = Vector2.one / scale;
				// Offset keeps the mask centred on the screen middle, then shifts it by center;
				// with scale 2 and center zero the offset is (0.25, 0.25).
				var offset = (halfVector - halfVector / scale) - center.value / scale;
				return new Vector4(invScale.x, invScale.y, offset.x, offset.y);
			}
		}

		public override bool IsEnabledAndSupported(PostProcessRenderContext context)
		{
			// The effect is skipped entirely while progress is zero, so no blit runs at rest.
			return base.IsEnabledAndSupported(context) && progress * 100.0f > 0.0f;
		}
	}
}
