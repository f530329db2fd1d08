/*
 * Command that sets, through RayInputModule's static Instance, whether the module processes
 * events. It has no references to resolve and runs the same way when skipped.
 */
using ZalveTec.Actions;
using UnityEngine;
using ZalveTec.Utils;

namespace ZalveTec.RayInputModule {
	[CBStatementMenuEntry("UI/RayInputModule/Set RayInput Event Processing State")]
	public class SetRayInputEventProcessingStateCommand : CBCommand {
		[SerializeField]
		private EnableStateEnum state;

		public override void ResolveReferences(IExposedPropertyTable resolver)
		{
		}

		public override void StartExecution()
		{
			RayInputModule.isProcessEventEnabled = state;
		}

		public override void SkipExecution()
		{
			StartExecution();
		}
	}
}
