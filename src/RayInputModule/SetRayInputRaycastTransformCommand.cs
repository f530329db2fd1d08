/*
 * Command that makes any resolved scene Transform the RayInputModule ray source, replacing
 * whatever anchor held it. ResolveReferences has to run first, and skipping executes the command
 * too.
 */
using ZalveTec.Actions;
using UnityEngine;

namespace ZalveTec.RayInputModule {
	[CBStatementMenuEntry("UI/RayInputModule/Set RayInput Raycast Transform")]
	public class SetRayInputRaycastTransformCommand : CBCommand {
		[SerializeField]
		private ExposedReference<Transform> raycastTransform;
		private Transform resolvedRaycastTransform;

		public override void ResolveReferences(IExposedPropertyTable resolver)
		{
			resolvedRaycastTransform = raycastTransform.Resolve(resolver);
		}

		public override void StartExecution()
		{
			RayInputRaycastAnchor.SetRayTransform(resolvedRaycastTransform);
		}

		public override void SkipExecution()
		{
			StartExecution();
		}
	}
}
