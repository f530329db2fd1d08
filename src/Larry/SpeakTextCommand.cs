/*
 * Script command that starts a character's voice-over line through the VoiceOverSystem. When wait
 * is set, it holds the script until that character's audio stops playing. The system sits in a
 * static field shared by all instances; RegisterSystem fills it, or IsDone, StartExecution and
 * FinishExecution fetch it from SystemManager on first use.
 */
using UnityEngine;
using UnityEngine.Playables;

using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Localisation;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
    [CBStatementMenuEntry("Characters/Speak Text")]
    public class SpeakTextCommand : CBCommand, CBComponent<VoiceOverSystem>
    {
        [SerializeField]
        [CBDatabaseRefType(typeof(CharactersDatabase))]
        CBDatabaseRef character;

        [SerializeField]
        [CBDatabaseRefType(typeof(VoiceOverDatabase))]
        CBDatabaseRef text;

        /// <summary>
        /// Passed to StartCharacterVoiceOver, which then records the line in the background list
        /// instead of the main one.
        /// </summary>
        [SerializeField]
        bool background;

        [SerializeField]
        bool wait = true;

        private static VoiceOverSystem voiceOverSystem;

        public void RegisterSystem(VoiceOverSystem voiceOverSystem)
        {
            SpeakTextCommand.voiceOverSystem = voiceOverSystem;
        }

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {

        }

        public override bool Wait()
        {
            return wait;
        }

        public override bool IsDone()
        {
            if (voiceOverSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<VoiceOverSystem>());
            }
            // Done once the character has no entry or its audio source is no longer playing.
            return !voiceOverSystem.IsCharacterVoiceOverActive(character);
        }

        public override void StartExecution()
        {
            if (voiceOverSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<VoiceOverSystem>());
            }
            // If this character already has a line running, the system ignores this call and the
            // earlier line keeps playing.
            voiceOverSystem.StartCharacterVoiceOver(character, text, background);
        }

        public override void FinishExecution()
        {
            if (voiceOverSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<VoiceOverSystem>());
            }
            voiceOverSystem.StopCharacterVoiceOver(character);
        }

        /// <summary>
        /// Skipping stops the voice-over in the same way as finishing.
        /// </summary>
        public override void SkipExecution()
        {
            FinishExecution();
        }
    }
}
