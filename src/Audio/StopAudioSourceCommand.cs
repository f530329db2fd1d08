/*
 * Fades an AudioSource's volume to zero over a configured time and then stops it, as a command
 * step. ResolveReferences binds the source before StartExecution captures its current volume.
 * UpdateCommand then advances the timer and lowers the volume, and IsDone reports when the timer
 * reaches the duration. SkipExecution stops the source at once and jumps the timer to the end.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Playables;
using ZalveTec.Actions;

namespace ZalveTec.Audio
{
    [CBStatementMenuEntry("Global/Audio/Stop AudioSource")]
    public class StopAudioSourceCommand : CBCommand
    {
        #region Data

        /// <summary>
        /// Exposed reference resolved against the playable's property table; the result is kept in
        /// resolvedAudioSource.
        /// </summary>
        [SerializeField] ExposedReference<AudioSource> audioSource = default(ExposedReference<AudioSource>);
        AudioSource resolvedAudioSource = null;
        
        [SerializeField] float lerpDuration = 0.0f;
        float timer = 0.0f;
        float startVolume = 0.0f;
        #endregion

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            resolvedAudioSource = audioSource.Resolve(resolver);
        }

        #region CommandMegthods

        /// <summary>
        /// With the default duration of 0, this is true straight after StartExecution resets the
        /// timer.
        /// </summary>
        public override bool IsDone()
        {
            return timer >= lerpDuration;
        }

        public override void StartExecution()
        {
            timer = 0f;
            startVolume = 1.0f;
            startVolume = resolvedAudioSource.volume;
        }

        public override void SkipExecution()
        {
            resolvedAudioSource.Stop();
            timer = lerpDuration;
        }

        public override void UpdateCommand()
        {
            timer += Time.deltaTime;
            if (lerpDuration >= 0.0f)
            {
                // Example: with startVolume 0.8 and lerpDuration 2, after 1 s t is 0.5 and the
                // volume is 0.4; Mathf.Lerp clamps t, so past 2 s the volume stays at 0.
                resolvedAudioSource.volume = Mathf.Lerp(startVolume, 0.0f, timer / lerpDuration);
            }
        }

        public override void FinishExecution()
        {
            resolvedAudioSource.Stop();
        }

        #endregion
    }
}
