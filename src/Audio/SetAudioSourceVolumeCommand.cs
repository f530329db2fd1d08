/*
 * Command that moves an AudioSource's volume from whatever it is at the start to a target volume
 * over lerpDuration seconds, and sets the target exactly when finished or skipped.
 */
using UnityEngine;

using UnityEngine.Playables;
using ZalveTec.Actions;
using ZalveTec.Utils;

namespace ZalveTec.Audio{


	[CBStatementMenuEntry("Global/Audio/Set AudioSource Volume")]
	public class SetAudioSourceVolumeCommand : CBCommand{
	
		[SerializeField] ExposedReference<AudioSource> audioSource;
		AudioSource resolvedAudioSource;
		[SerializeField] [Range(0, 1)] float volume;
		[SerializeField] float lerpDuration;
		[SerializeField] bool wait;

		float timer;
		float initialVolume;

		public SetAudioSourceVolumeCommand(){}
		public override void ResolveReferences(IExposedPropertyTable resolver){
			resolvedAudioSource = audioSource.Resolve(resolver);
		}

		public override bool Wait(){
			return wait;
		}

		public override bool IsDone(){
			//waits for the specified time
			return timer >= lerpDuration;
		}
		/// <summary>
		/// The starting volume is captured here, so the lerp starts from the volume the source had
		/// when the command began.
		/// </summary>
		public override void StartExecution(){
			timer = 0.0f;
			initialVolume = resolvedAudioSource.volume;
		}

		public override void SkipExecution(){
			resolvedAudioSource.volume = volume;
		}

		public override void FinishExecution(){
			resolvedAudioSource.volume = volume;
		}

		public override void UpdateCommand(){
			timer += Time.deltaTime;
		
			if(lerpDuration >= 0.0f){
				// Mathf.Lerp clamps its factor to 0..1, so the last frame's overshoot holds the
				// target; with initial 0.2, target 1, duration 2 and timer 0.5 the volume is 0.4.
				resolvedAudioSource.volume = Mathf.Lerp(initialVolume, volume, timer/lerpDuration);
			}
		}
	}
}
