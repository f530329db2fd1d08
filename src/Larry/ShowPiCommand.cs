/*
 * Command that sets PiSystem's visibility to the configured state, which starts the show or hide
 * tween in every PiView that is listening.
 */
using ZalveTec.Actions;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Larry
{
	[CBStatementMenuEntry("Pi/Show Pi")]
	public class ShowPiCommand : CBCommand, CBComponent<PiSystem>
	{
		[SerializeField] private VisibilityStateEnum state = default(VisibilityStateEnum);
		private static PiSystem piSystem;

		public void RegisterSystem(PiSystem piSystem)
		{
			ShowPiCommand.piSystem = piSystem;
		}

		public override void ResolveReferences(IExposedPropertyTable resolver)
		{
			return;
		}

		public override void StartExecution()
		{
			if(piSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<PiSystem>());
			}

			piSystem.SetPiVisibilityState(state);
		}

		/// <summary>
		/// Skipping applies the same state, so a skipped step still shows or hides the app.
		/// </summary>
		public override void SkipExecution()
		{
			StartExecution();
		}
	}
}
