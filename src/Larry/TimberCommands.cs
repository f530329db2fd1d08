/*
 * Four script commands, each passing one change to the shared TimberSystem: renaming a profile's
 * user name, unlocking a batch of profiles or a single profile, and setting the enabled state.
 * Each command holds its serialized arguments. On its first execution it looks the system up from
 * SystemManager and caches it in a static field, so every instance of that command class reuses
 * the same reference. Skipping a command applies the same change as running it, so skipped
 * sequences still leave the system in the expected state.
 */
using UnityEngine;
using UnityEngine.Playables;
using ZalveTec.Systems;
using ZalveTec.Databases;
using ZalveTec.Actions;
using ZalveTec.Localisation;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
	[CBStatementMenuEntry(@"Timber/Set Timber Profile UserName")]
	public class SetTimberProfileUserNameCommand : CBCommand, CBComponent<TimberSystem>
	{
		[SerializeField]
		[CBDatabaseRefType(typeof(TimberProfilesDatabase))]
		private CBDatabaseRef timberProfile = null;

		[SerializeField]
		[CBDatabaseRefType(typeof(TextDatabase))]
		private CBDatabaseRef userName = null;

		/// <summary>
		/// Static, so each command class has one cached system. RegisterSystem replaces it for
		/// every instance, and StartExecution queries SystemManager only while it is still null.
		/// </summary>
		private static TimberSystem timberSystem = null;

		public SetTimberProfileUserNameCommand() { }

		public void RegisterSystem(TimberSystem timberSystem) {
			SetTimberProfileUserNameCommand.timberSystem = timberSystem;
		}

		/// <summary>
		/// Left empty because the command's arguments are serialized directly on it.
		/// </summary>
		public override void ResolveReferences(IExposedPropertyTable resolver) { }

		public override void StartExecution()
		{
			if (timberSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<TimberSystem>());
			}

			timberSystem.SetTimberProfileUserName(timberProfile, userName);
		}

		public override void SkipExecution()
		{
			// Runs the full command, so skipping still renames the profile instead of leaving it
			// unchanged.
			StartExecution();
		}
	}

	[CBStatementMenuEntry(@"Timber/Unlock Multiple Timber Profiles")]
	public class UnlockMultipleTimberProfilesCommand : CBCommand, CBComponent<TimberSystem>
	{
		[SerializeField]
		private TimberProfileBatch batch = null;

		private static TimberSystem timberSystem = null;

		public UnlockMultipleTimberProfilesCommand() { }

		public void RegisterSystem(TimberSystem timberSystem) {
			UnlockMultipleTimberProfilesCommand.timberSystem = timberSystem;
		}

		public override void ResolveReferences(IExposedPropertyTable resolver) { }

		public override void StartExecution()
		{
			if (timberSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<TimberSystem>());
			}

			timberSystem.UnlockMultipleTimberProfiles(batch);
		}

		public override void SkipExecution()
		{
			StartExecution();
		}
	}

	[CBStatementMenuEntry(@"Timber/Enable Timber")]
	public class UnlockTimberCommand : CBCommand, CBComponent<TimberSystem>
	{
		[SerializeField]
		private EnableStateEnum state;

		private static TimberSystem timberSystem = null;

		public UnlockTimberCommand() { }

		public void RegisterSystem(TimberSystem timberSystem)
		{
			UnlockTimberCommand.timberSystem = timberSystem;
		}

		public override void ResolveReferences(IExposedPropertyTable resolver) { }

		public override void StartExecution()
		{
			if (timberSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<TimberSystem>());
			}

			// The serialized state is passed as is, so the same command can either enable or
			// disable, depending on the EnableStateEnum value chosen.
			timberSystem.SetEnabledState(state);
		}

		public override void SkipExecution()
		{
			StartExecution();
		}
	}

	[CBStatementMenuEntry(@"Timber/Unlock Timber Profile")]
	public class UnlockTimberProfileCommand : CBCommand, CBComponent<TimberSystem>
	{
		[SerializeField]
		[CBDatabaseRefType(typeof(TimberProfilesDatabase))]
		private CBDatabaseRef timberProfile = null;

		private static TimberSystem timberSystem = null;

		public UnlockTimberProfileCommand() {}

		public void RegisterSystem(TimberSystem timberSystem) {
			UnlockTimberProfileCommand.timberSystem = timberSystem;
		}

		public override void ResolveReferences(IExposedPropertyTable resolver) { }

		public override void StartExecution()
		{
			if (timberSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<TimberSystem>());
			}

			timberSystem.UnlockTimberProfile(timberProfile);
		}

		public override void SkipExecution()
		{
			StartExecution();
		}
	}
}
