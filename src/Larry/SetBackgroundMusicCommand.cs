/*
 * Assigns a background music track to a screen through AudioSystem.SetBackgroundMusic, which
 * switches at once only if that screen is current. A normal run passes fadeConfig only when
 * useFadeConfig is set, and null makes the system use its active fade-out config. A skipped run
 * passes AudioFadeConfig.Instant, so the old track is cut without a fade-out. Both paths fetch the
 * system once into a static field shared by every instance.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using UnityEngine;
using UnityEngine.Playables;

namespace ZalveTec.Larry
{
    [CBStatementMenuEntry("Audio/Set Background Music")]
    public class SetBackgroundMusicCommand : CBCommand, CBComponent<AudioSystem>
    {
        [SerializeField] 
        [CBDatabaseRefType(typeof(ScreenInfoDatabase))]
        private CBDatabaseRef screenRef;
        
        [SerializeField]
        [CBDatabaseRefType(typeof(BackgroundMusicDatabase))]
        private CBDatabaseRef backgroundMusicRef;

        [SerializeField]
        private bool useFadeConfig;

        [SerializeField]
        [ConditionalReadOnly("useFadeConfig", false)]
        private AudioFadeConfig fadeConfig;

        private static AudioSystem audioSystem;
        
        public void RegisterSystem(AudioSystem audioSystem)
        {
            SetBackgroundMusicCommand.audioSystem = audioSystem;
        }
        
        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }

        public override void StartExecution()
        {
            if (audioSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<AudioSystem>());
            }
            audioSystem.SetBackgroundMusic(screenRef, backgroundMusicRef, useFadeConfig ? fadeConfig : null);
        }

        public override void SkipExecution()
        {
            if (audioSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<AudioSystem>());
            }
            audioSystem.SetBackgroundMusic(screenRef, backgroundMusicRef, AudioFadeConfig.Instant);
        }
    }
}
