/*
 * Command that clears the ray transform held by the raycast anchor. Skipping it runs the same
 * clear, so the outcome matches whether the command is run or skipped.
 */
using ZalveTec.Actions;
using UnityEngine;

namespace ZalveTec.RayInputModule
{
	[CBStatementMenuEntry("UI/RayInputModule/Clear RayInput Raycast Transform")]
	public class ClearRayInputRaycastTransformCommand :CBCommand
	{
        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }

        public override void StartExecution()
		{
			RayInputRaycastAnchor.ClearRayTransform();
        }

        public override void SkipExecution()
        {
            StartExecution();
        }
    }
}
