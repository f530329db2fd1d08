/*
 * A developer overlay that appends a text line for each character or Pi voice-over start and shows
 * the log full-screen when toggled. Awake resolves the two systems and two databases. OnEnable and
 * OnDisable hook and unhook the four voice-over events. The start handlers append the voice-over
 * key name, the speaker and the localised subtitle. Developers toggle the overlay with F9, and a
 * button copies the log to the clipboard.
 */
using UnityEngine;

namespace ZalveTec.Larry
{
	using ZalveTec.Localisation;
	using ZalveTec.Databases;
	using ZalveTec.Systems;

	public class DebugUIView : MonoBehaviour, CBComponent<VoiceOverSystem>, CBComponent<LocalisationSystem>
	{
		[SerializeField]
		private bool historyActive;

		/// <summary>
		/// Static, so the history is shared by every instance and is not cleared anywhere in this
		/// class. It starts null, which string concatenation treats as empty.
		/// </summary>
		private static string voiceOverHistory;

		private static VoiceOverSystem voiceOverSystem;
		private static LocalisationSystem localisationSystem;

		private static VoiceOverDatabase voiceoverDB;
		private static CharactersDatabase characterDB;
		
		public void RegisterSystem(VoiceOverSystem System)
		{
			voiceOverSystem = System;
		}
		public void RegisterSystem(LocalisationSystem System)
		{
			localisationSystem = System;
		}

		/// <summary>
		/// Runs before OnEnable, which subscribes to voiceOverSystem and so needs it resolved here.
		/// </summary>
		private void Awake()
		{
			if (voiceOverSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<VoiceOverSystem>());
			}
			if (localisationSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<LocalisationSystem>());
			}

			voiceoverDB = CBDatabaseManager.GetDatabase<VoiceOverDatabase>();
			characterDB = CBDatabaseManager.GetDatabase<CharactersDatabase>();
		}

		private void OnEnable()
		{
			voiceOverSystem.CharacterVoiceOverStartedEvent += onCharacterVoiceOverStartedEvent;
			voiceOverSystem.CharacterVoiceOverStoppedEvent += onCharacterVoiceOverStoppedEvent;
			voiceOverSystem.PiVoiceOverStartedEvent += onPiVoiceOverStartedEvent;
			voiceOverSystem.PiVoiceOverStoppedEvent += onPiVoiceOverStoppedEvent;
		}

		private void OnDisable()
		{
			voiceOverSystem.CharacterVoiceOverStartedEvent -= onCharacterVoiceOverStartedEvent;
			voiceOverSystem.CharacterVoiceOverStoppedEvent -= onCharacterVoiceOverStoppedEvent;
			voiceOverSystem.PiVoiceOverStartedEvent -= onPiVoiceOverStartedEvent;
			voiceOverSystem.PiVoiceOverStoppedEvent -= onPiVoiceOverStoppedEvent;
		}

		/// <summary>
		/// Removing a handler that is no longer attached has no effect on a C# event, so repeating
		/// the removal after OnDisable changes nothing.
		/// </summary>
		private void OnDestroy()
		{
			voiceOverSystem.CharacterVoiceOverStartedEvent -= onCharacterVoiceOverStartedEvent;
			voiceOverSystem.CharacterVoiceOverStoppedEvent -= onCharacterVoiceOverStoppedEvent;
			voiceOverSystem.PiVoiceOverStartedEvent -= onPiVoiceOverStartedEvent;
			voiceOverSystem.PiVoiceOverStoppedEvent -= onPiVoiceOverStoppedEvent;
		}

		private void Update()
		{
			// The check is done in Update because GetKeyDown is true only in the frame the key
			// goes down.
			if (DebugExtension.isDeveloper() && UnityEngine.Input.GetKeyDown(KeyCode.F9))
			{
				historyActive = !historyActive;
			}
		}

		private void OnGUI()
		{
			if (historyActive)
			{
				GUILayout.BeginArea(new Rect(10, 10, Screen.width - 20, Screen.height - 20));

				// Disabling the GUI makes the text area display-only. The GUI is re-enabled before
				// the button so the button stays clickable.
				GUI.enabled = false;
				GUILayout.TextArea(voiceOverHistory, GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true));
				GUI.enabled = true;

				if (GUILayout.Button("Copy History"))
				{
					GUIUtility.systemCopyBuffer = voiceOverHistory;
				}

				GUILayout.EndArea();
			}
		}

		private void onCharacterVoiceOverStartedEvent(CBDatabaseRef characterRef, VoiceOverData data)
		{
			VoiceOverDatabaseEntry voDBEntry = voiceoverDB.GetEntry(data.voReference);
			CharactersDatabaseEntry characterDBEntry = characterDB.GetEntry(characterRef);

			string subtitle = localisationSystem.GetSubtitle(data.voReference);

			// Each line holds the voice-over key name, then the speaker's character key name and
			// the subtitle in brackets, and ends with CRLF. Both entry lookups are used without
			// null checks, so both references must resolve.
			voiceOverHistory += string.Format("VO: {0} [{1}: {2}]{3}", voDBEntry.EntryKey.KeyName, characterDBEntry.EntryKey.KeyName, subtitle, "\r\n");
		}

		/// <summary>
		/// Subscribed to, but records nothing.
		/// </summary>
		private void onCharacterVoiceOverStoppedEvent(CBDatabaseRef characterRef, VoiceOverData data)
		{
		}

		private void onPiVoiceOverStartedEvent(VoiceOverData data)
		{
			VoiceOverDatabaseEntry voDBEntry = voiceoverDB.GetEntry(data.voReference);

			string subtitle = localisationSystem.GetSubtitle(data.voReference);

			// Same format as the character line, with Pi as the literal speaker name.
			voiceOverHistory += string.Format("VO: {0} [{1}: {2}]{3}", voDBEntry.EntryKey.KeyName, "Pi", subtitle, "\r\n");
		}

		private void onPiVoiceOverStoppedEvent()
		{
		}
	}
}
