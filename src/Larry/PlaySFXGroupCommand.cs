/*
 * Plays one clip drawn from sfxGroup at each start, through the AudioSystem. The flow matches the
 * single-clip command: the system is fetched once into a static field, the returned source is kept
 * so IsDone can poll it, and skipping hands it to StopSFX so it fades out. If GetClip returns
 * null, PlaySFX returns null and IsDone is true at once.
 */
using ZalveTec.Actions;
using ZalveTec.Larry;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;
using UnityEngine.Playables;

namespace ZalveTec.Larry
{
    [CBStatementMenuEntry("Audio/Play SFX Group")]
    public class PlaySFXGroupCommand : CBCommand, CBComponent<AudioSystem>
    {
        [SerializeField] private SFXGroup sfxGroup;
        [SerializeField] private bool wait;
        
        private AudioSource activeAudioSoure;
        
        private static AudioSystem audioSystem;

        public void RegisterSystem(AudioSystem audioSystem)
        {
            PlaySFXGroupCommand.audioSystem = audioSystem;
        }
        
        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            
        }

        public override bool Wait()
        {
            return wait;
        }

        public override bool IsDone() => activeAudioSoure == null || !activeAudioSoure.isPlaying;

        public override void StartExecution()
        {
            if (audioSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<AudioSystem>());
            }

            // A new clip is drawn on every execution, so repeated runs can play different sounds.
            activeAudioSoure = audioSystem.PlaySFX(sfxGroup.GetClip());
        }

        public override void FinishExecution()
        {
            activeAudioSoure = null;
        }

        public override void SkipExecution()
        {
            if (audioSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<AudioSystem>());
            }
            
            audioSystem.StopSFX(activeAudioSoure);
            activeAudioSoure = null;
        }
    }
}
