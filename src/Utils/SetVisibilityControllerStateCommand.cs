/*
 * Command that asks a resolved visibility controller to show or hide. When waiting, it is done
 * once the controller's state equals the state that request returned, and skipping makes the
 * controller skip its action.
 */
using ZalveTec.Actions;
using UnityEngine;

namespace ZalveTec.Utils
{
	[CBStatementMenuEntry("Global/UI/Set Visibility Controller State")]
	public class SetVisibilityControllerStateCommand :CBCommand
	{
		[SerializeField]
		ExposedReference<VisibilityController> controller;

        [SerializeField]
		VisibilityStateEnum visibilityState;

		[SerializeField]
		bool wait;

        VisibilityController resolvedController;

        VisibilityControllerStateEnum targetState;

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            resolvedController = controller.Resolve(resolver);
        }

		public override bool Wait()
		{
			const bool WAIT_VALUE = true;
			
			return ( wait == WAIT_VALUE );
		}

		public override bool IsDone()
		{
			// An unresolved controller counts as done, so the command never blocks.
			if( resolvedController == null ) {
				return true;
			}
			return ( resolvedController.CurrentState == targetState );
		}

		public override void StartExecution()
		{
			if( resolvedController != null ) {
                // When no change is needed, the returned target is the current state, which makes
                // IsDone true at once.
                targetState = resolvedController.SetVisibilityState(visibilityState);
			}
        }

        public override void SkipExecution()
        {
            if ( resolvedController != null ) {
                targetState = resolvedController.SetVisibilityState ( visibilityState, true );
            }
        }
    }
}
