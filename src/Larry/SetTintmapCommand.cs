/*
 * Script command that sets the screen's tint map to the configured reference through the screen
 * system. SkipExecution makes the same call, so a skipped command and a played one leave the same
 * tint map.
 */
using ZalveTec.Actions;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Larry
{
	[CBStatementMenuEntry("Screens/Set Tintmap")]
	public class SetTintmapCommand : CBCommand, CBComponent<ScreenSystem>
	{
		[SerializeField]
		private ScreenTintmapRef targetTintmap = null;

		private static ScreenSystem screenSystem;

		public void RegisterSystem(ScreenSystem screenSystem)
		{
			SetTintmapCommand.screenSystem = screenSystem;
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

			screenSystem.SetTintmap(targetTintmap);
		}

		public override void SkipExecution()
		{
			StartExecution();
		}
	}
}
