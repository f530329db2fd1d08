/*
 * Applies a fog mode to RenderSettings, along with only the parameters that mode uses.
 */
using ZalveTec.References;
using UnityEngine;

namespace ZalveTec.Actions
{
    [CBStatementTooltip("Change the Fog Settings of Unity's Renderer.")]
	[CBStatementMenuEntry("Settings/Set Fog Settings")]
	public class SetFogSettingsCommand : CBCommand
	{
        [SerializeField] FogMode mode;
        [SerializeField] float density;
        [SerializeField] float startDistance;
        [SerializeField] float endDistance;

		public override void ResolveReferences(IExposedPropertyTable resolver)
		{
		}

		public override void StartExecution()
		{
            RenderSettings.fogMode = mode;

            // Fields that do not belong to the chosen mode are not written, so RenderSettings
            // keeps its earlier values for them. Selecting Linear, for example, leaves fogDensity
            // unchanged.
            switch (mode)
            {
                case FogMode.Exponential:
                case FogMode.ExponentialSquared:
                    RenderSettings.fogDensity = density;
                    break;
                case FogMode.Linear:
                    RenderSettings.fogStartDistance = startDistance;
                    RenderSettings.fogEndDistance = endDistance;
                    break;
            }
		}

		/// <summary>
		/// Skipping applies the settings anyway, since they take effect at once.
		/// </summary>
		public override void SkipExecution()
		{
			StartExecution();
		}
    }
}
