/*
 * Command that makes a scene RayInputRaycastAnchor's transform the ray source of the
 * RayInputModule. ResolveReferences has to run before StartExecution, and skipping executes the
 * command too.
 */
using ZalveTec.Actions;
using UnityEngine;

namespace ZalveTec.RayInputModule {
	[CBStatementMenuEntry("UI/RayInputModule/Raycast Anchor/Activate RayInput Raycast Anchor")]
	public class ActivateRayInputRaycastAnchorCommand : CBCommand {
		[SerializeField]
		private ExposedReference<RayInputRaycastAnchor> raycastAnchor;
		private RayInputRaycastAnchor resolvedRaycastAnchor;

		public override void ResolveReferences(IExposedPropertyTable resolver)
		{
			resolvedRaycastAnchor = raycastAnchor.Resolve(resolver);
		}

		public override void StartExecution()
		{
			resolvedRaycastAnchor.SetLocalRayTransform();
		}

		public override void SkipExecution()
		{
			StartExecution();
		}
	}
}
