/*
 * Command that plays a Pi voice-over line from the voice-over database through VoiceOverSystem.
 * When wait is set, the script holds until IsDone reports that no Pi voice-over is active.
 * Finishing or skipping the command stops the voice-over.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Localisation;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Larry
{
	[CBStatementMenuEntry("Pi/Pi Text")]
	public class PiTextCommand : CBCommand, CBComponent<VoiceOverSystem>
	{
		[SerializeField][CBDatabaseRefType(typeof(VoiceOverDatabase))] private CBDatabaseRef text = default(CBDatabaseRef);
		[SerializeField] private bool background = default(bool);
		/// <summary>
		/// This defaults to true, so the script waits for the line to end unless the option is
		/// turned off.
		/// </summary>
		[SerializeField] private bool wait = true;

		private static VoiceOverSystem voiceOverSystem;

		public void RegisterSystem(VoiceOverSystem voiceOverSystem)
		{
			PiTextCommand.voiceOverSystem = voiceOverSystem;
		}

		public override void ResolveReferences(IExposedPropertyTable resolver)
		{
			return;
		}

		public override bool Wait()
		{
			return wait;
		}

		public override bool IsDone()
		{
			// StartExecution must have run before this, so that the static system reference is
			// set.
			return !voiceOverSystem.IsPiVoiceOverActive();
		}

		public override void StartExecution()
		{
			if(voiceOverSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<VoiceOverSystem>());
			}

			voiceOverSystem.StartPiVoiceOver(text, background);
		}

		public override void FinishExecution()
		{
			if(voiceOverSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<VoiceOverSystem>());
			}

			voiceOverSystem.StopPiVoiceOver();
		}

		public override void SkipExecution()
		{
			// Skipping goes through FinishExecution, so the line is stopped rather than played.
			FinishExecution();
		}
	}
}
