/*
 * Command that plays one clip chosen by the SFXGroup as a one-shot and counts down its length with
 * frame time to decide when it is done.
 */
using UnityEngine;

using UnityEngine.Playables;
using ZalveTec.Actions;
using ZalveTec.Utils;

namespace ZalveTec.Audio{

	[CBStatementMenuEntry("Global/Audio/Play SFXGroup")]
	public class PlaySFXGroupCommand : CBCommand{

		[SerializeField] SFXGroup sfxGroup;
		[SerializeField] ExposedReference<AudioSource> audioSource;
		AudioSource resolvedAudioSource;
		[SerializeField] bool wait;
		
		[ReadOnly] public float clipDuration;

		public PlaySFXGroupCommand(){}
		public override void ResolveReferences(IExposedPropertyTable resolver){
			resolvedAudioSource = audioSource.Resolve(resolver);
		}
		public override bool IsDone(){
			return clipDuration <= 0.0f;
		}
		
		public override bool Wait(){
			return wait;
		}

		public override void StartExecution(){
			AudioClip clip = sfxGroup.GetClip();
			resolvedAudioSource.PlayOneShot(clip);
			// Timing comes from the clip length alone, so the countdown ends after clip.length
			// seconds of frame time.
			clipDuration = clip.length;
		}

		/// <summary>
		/// Zeroing the countdown makes IsDone true at once.
		/// </summary>
		public override void SkipExecution(){
			resolvedAudioSource.Stop();
			clipDuration = 0.0f;
		}

		public override void UpdateCommand(){
			clipDuration -= Time.deltaTime;
		}
	}

}
