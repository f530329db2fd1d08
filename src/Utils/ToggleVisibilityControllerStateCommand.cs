/*
 * Command that toggles a resolved visibility controller between shown and hidden. When waiting, it
 * is done once the controller reaches the state the toggle returned, and skipping toggles with the
 * action skipped.
 */
using ZalveTec.Actions;
using UnityEngine;

namespace ZalveTec.Utils
{
	[CBStatementMenuEntry("Global/UI/Toggle Visibility Controller State")]
    public class ToggleVisibilityControllerStateCommand :CBCommand
    {
        [SerializeField]
        ExposedReference<VisibilityController> controller;
        VisibilityController resolvedController;

		[SerializeField]
		bool wait;

		VisibilityControllerStateEnum targetState;                                      

		public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            resolvedController= controller.Resolve(resolver);
        }
        

		public override bool Wait()
		{
			const bool WAIT_VALUE = true;
			
			return ( wait == WAIT_VALUE );
		}


        public override bool IsDone()
		{
			// Without a resolved controller, the command finishes at once.
			if( resolvedController == null ) {
				return true;
            }
			return ( resolvedController.CurrentState == targetState );
		}

		public override void StartExecution()
		{
			if( resolvedController != null ) {
                // A controller that is mid-fade is not toggled and returns its current fading
                // state, so IsDone holds at once.
                targetState = resolvedController.Toggle();
			}
		}

        public override void SkipExecution()
        {
            if ( resolvedController != null ) {
                targetState = resolvedController.Toggle ( true );
            }
        }
    }
}
