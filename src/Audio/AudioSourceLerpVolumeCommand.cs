/*
 * Command that moves an AudioSource's volume linearly from startVolume to endVolume over duration
 * seconds; finishing or skipping sets endVolume.
 */
using UnityEngine;
using UnityEngine.Playables;
using ZalveTec.Actions;

namespace ZalveTec.Audio{

	[CBStatementMenuEntry("Global/Audio/Lerp Audio Volume")]
	public class AudioSourceLerpVolumeCommand : CBCommand{
	
		[SerializeField] ExposedReference<AudioSource> audioSource;
		AudioSource resolvedAudioSource;
		[SerializeField] [Range(0, 1)] float startVolume;
		[SerializeField] [Range(0, 1)] float endVolume;
		[SerializeField] float duration;
		[SerializeField] bool wait;
	
		float remainingDuration;

		public AudioSourceLerpVolumeCommand(){}
		
		public override void ResolveReferences(IExposedPropertyTable resolver){
			resolvedAudioSource = audioSource.Resolve(resolver);
		}

		public override bool IsDone(){
			// Done once the remaining time reaches zero, so a duration of 0 or less is done right
			// after StartExecution.
			return remainingDuration <= 0.0f;
		}
		
		public override bool Wait(){
			return wait;
		}

		public override void StartExecution(){
			resolvedAudioSource.volume = startVolume;
			remainingDuration = duration;
		}

		public override void UpdateCommand(){
			if(remainingDuration > 0.0f){
				// t runs from 1 down toward 0, so Lerp(end, start, t) goes from start to end; with
				// duration 2 and 0.5 s left, t = 0.25 and the volume is three quarters of the way
				// to endVolume.
				float t = remainingDuration / duration;
				resolvedAudioSource.volume = Mathf.Lerp(endVolume, startVolume, t);
				remainingDuration -= Time.deltaTime;
			}
		}

		public override void SkipExecution(){
			resolvedAudioSource.volume = endVolume;
		}

		public override void FinishExecution(){
			resolvedAudioSource.volume = endVolume;
		}
	}

}
