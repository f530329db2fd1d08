/*
 * Command that always waits and finishes once the resolved controller's state equals the chosen
 * state, or at once if no controller resolved.
 */
using ZalveTec.Actions;
using UnityEngine;

namespace ZalveTec.Utils
{
	[CBStatementMenuEntry("Global/UI/Wait For Visibility Controller State")]
	public class WaitForVisibilityControllerStateCommand :CBCommand
	{
		[SerializeField]
		ExposedReference<VisibilityController> controller;
        VisibilityController resolvedController;

        [SerializeField]
		VisibilityControllerStateEnum waitForState;

		public override void ResolveReferences(IExposedPropertyTable resolver)
		{
			resolvedController = controller.Resolve(resolver);
		}

        public override bool Wait()
		{
            return true;
		}

		public override bool IsDone()
		{
			if( resolvedController == null ) {
				return true;
			}
			// A fading state can be awaited too, but it only holds while the show or hide action
			// is active.
			return ( resolvedController.CurrentState == waitForState );
		}
	}
}
