/*
 * Command that clears the RayInputModule ray source, but only while that source is still the
 * resolved anchor's own transform. The reference is resolved in ResolveReferences, and skipping
 * executes the command too.
 */
using ZalveTec.Actions;
using UnityEngine;

namespace ZalveTec.RayInputModule {
	[CBStatementMenuEntry("UI/RayInputModule/Raycast Anchor/Deactivate RayInput Raycast Anchor")]
	public class DeactivateRayInputRaycastAnchorCommand : CBCommand {
		[SerializeField]
		private ExposedReference<RayInputRaycastAnchor> raycastAnchor;
		private RayInputRaycastAnchor resolvedRaycastAnchor;

		public override void ResolveReferences(IExposedPropertyTable resolver)
		{
			resolvedRaycastAnchor = raycastAnchor.Resolve(resolver);
		}

		public override void StartExecution()
		{
			resolvedRaycastAnchor.ClearLocalRayTransform();
		}

		public override void SkipExecution()
		{
			StartExecution();
		}
	}
}
