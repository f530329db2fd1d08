/*
 * Sets or restores the fade-out config the AudioSystem uses for background music changes. With
 * clearFadeConfig unset, the configured fadeConfig becomes active; with it set, the system goes
 * back to its default fade-out config. The system is fetched once into a static field shared by
 * every instance, and skipping does the same as a normal run.
 */
using ZalveTec.Actions;
using ZalveTec.Systems;
using UnityEngine;
using UnityEngine.Playables;

namespace ZalveTec.Larry
{
    [CBStatementMenuEntry("Audio/Set Background Music Fade Config")]
    public class SetBackgroundMusicFadeConfigCommand : CBCommand, CBComponent<AudioSystem>
    {
        [SerializeField]
        private bool clearFadeConfig;

        [SerializeField]
        [ConditionalReadOnly("clearFadeConfig", true)]
        private AudioFadeConfig fadeConfig;

        private static AudioSystem audioSystem;
        
        public void RegisterSystem(AudioSystem audioSystem)
        {
            SetBackgroundMusicFadeConfigCommand.audioSystem = audioSystem;
        }
        
        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }

        public override void StartExecution()
        {
            const bool setCommand = true;
            
            if (audioSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<AudioSystem>());
            }

            if (!clearFadeConfig)
            {
                audioSystem.SetBackgroundMusicFadeConfig(fadeConfig);
            }
            else if(clearFadeConfig == setCommand)
            {
                audioSystem.ClearBackgroundMusicFadeConfig();
            }
        }

        public override void SkipExecution()
        {
            StartExecution(); //same behavior
        }
    }
}
