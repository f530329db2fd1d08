/*
 * Script command that applies a configured screen bounds reference through the screen system,
 * resolving the system lazily from SystemManager. Skipping applies the same bounds, so the end
 * state matches a normal run.
 */
using ZalveTec.Actions;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Larry
{
	[CBStatementMenuEntry("Screens/Set Screen Bounds")]
	public class SetScreenBoundsCommand : CBCommand, CBComponent<ScreenSystem>
	{
		[SerializeField]
		private ScreenBoundsRef targetScreenBounds = null;

		private static ScreenSystem screenSystem;

		public void RegisterSystem(ScreenSystem screenSystem)
		{
			SetScreenBoundsCommand.screenSystem = screenSystem;
		}

		public override void ResolveReferences(IExposedPropertyTable resolver)
		{
		}

		public override void StartExecution()
		{
			if (screenSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<ScreenSystem>());
			}

			screenSystem.SetScreenBounds(targetScreenBounds);
		}

		public override void SkipExecution()
		{
			StartExecution();
		}
	}
}
