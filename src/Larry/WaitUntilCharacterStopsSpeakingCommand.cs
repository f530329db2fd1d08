/*
 * Script command that always blocks until the given character has no running voice-over, asking
 * the VoiceOverSystem each time IsDone is polled. The system sits in a static field shared by all
 * instances and is fetched from SystemManager on first use.
 */
using UnityEngine;

using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
    [CBStatementMenuEntry("Characters/Wait until Character stops speaking")]
    public class WaitUntilCharacterStopsSpeakingCommand : CBCommand, CBComponent<VoiceOverSystem>
    {
        [SerializeField]
        [CBDatabaseRefType(typeof(CharactersDatabase))]
        CBDatabaseRef character;

        private static VoiceOverSystem voiceOverSystem;

        public void RegisterSystem(VoiceOverSystem voiceOverSystem)
        {
            WaitUntilCharacterStopsSpeakingCommand.voiceOverSystem = voiceOverSystem;
        }

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {

        }

        public override bool Wait()
        {
            // Always true, so the script waits on IsDone regardless of any setting.
            return true;
        }

        public override bool IsDone()
        {
            if (voiceOverSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<VoiceOverSystem>());
            }
            // Also done at once if the character never started speaking or the clip has finished
            // playing.
            return !voiceOverSystem.IsCharacterVoiceOverActive(character);
        }
    }
}
