/*
 * Plays one configured clip through the AudioSystem as a command step, and waits for it only when
 * wait is set. StartExecution fetches the system once into a static field shared by every instance
 * and keeps the source that PlaySFX returns. IsDone reports done when there is no source, as with
 * a null clip, or when it has stopped playing. SkipExecution asks the system to fade that source
 * out, and both finish and skip drop the reference.
 */
using ZalveTec.Actions;
using ZalveTec.Systems;
using UnityEngine;
using UnityEngine.Playables;

namespace ZalveTec.Larry
{
    [CBStatementMenuEntry("Audio/Play SFX")]
    public class PlaySFXCommand : CBCommand, CBComponent<AudioSystem>
    {
        [SerializeField] private AudioClip sfxClip;
        [SerializeField] private bool wait;
        
        private AudioSource activeAudioSoure;
        
        private static AudioSystem audioSystem;

        public void RegisterSystem(AudioSystem audioSystem)
        {
            PlaySFXCommand.audioSystem = audioSystem;
        }
        
        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }
        
        public override bool Wait()
        {
            return this.wait;
        }

        /// <summary>
        /// Reads isPlaying on the pooled source that PlaySFX handed back.
        /// </summary>
        public override bool IsDone() => this.activeAudioSoure == null || !this.activeAudioSoure.isPlaying;
        
        public override void StartExecution()
        {
            if (PlaySFXCommand.audioSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<AudioSystem>());
            }
            
            this.activeAudioSoure = PlaySFXCommand.audioSystem.PlaySFX(this.sfxClip);
        }
        
        public override void FinishExecution()
        {
            this.activeAudioSoure = null;
        }

        public override void SkipExecution()
        {
            if (PlaySFXCommand.audioSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<AudioSystem>());
            }
            
            // A null source is ignored by StopSFX, so skipping before a start or after a null clip
            // is harmless.
            PlaySFXCommand.audioSystem.StopSFX(this.activeAudioSoure);
            this.activeAudioSoure = null;
        }
    }
}
