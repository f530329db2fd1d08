/*
 * Command that writes its configured enable state into PiSystem, which stores it in the savegame
 * entry and then raises the enabled-changed event.
 */
using ZalveTec.Actions;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Larry
{
	[CBStatementMenuEntry("Pi/Enable Pi")]
	public class EnablePiCommand : CBCommand, CBComponent<PiSystem>
	{
		[SerializeField] private EnableStateEnum state = default(EnableStateEnum);
		private static PiSystem piSystem;

		public void RegisterSystem(PiSystem piSystem)
		{
			EnablePiCommand.piSystem = piSystem;
		}

		public override void ResolveReferences(IExposedPropertyTable resolver)
		{
			return;
		}

		public override void StartExecution()
		{
			// The system is looked up on first run and kept in a static field that every instance
			// of this command shares.
			if(piSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<PiSystem>());
			}
			
			piSystem.SetPiEnabledState(state);
		}

		/// <summary>
		/// Skipping still applies the state, so later steps see the same result as a full run.
		/// </summary>
		public override void SkipExecution()
		{
			StartExecution();
		}
	}
}
