using UnityEngine;

using UnityEngine.Playables;
using ZalveTec.Actions;
using ZalveTec.Utils;

namespace ZalveTec.Audio{

	[CBStatementMenuEntry("Global/Audio/Fade AudioSource")]
	public class FadeAudioSourceCommand : CBCommand{

		[SerializeField] ExposedReference<AudioSource> audioSource;
		AudioSource resolvedAudioSource;
		[SerializeField] InOutEnum fadeType;
		[SerializeField] float fadeDuration;

		float timer;

		public FadeAudioSourceCommand(){}

		public override void ResolveReferences(IExposedPropertyTable resolver){
			resolvedAudioSource = audioSource.Resolve(resolver);
		}

		public override bool IsDone(){
			// A zero fadeDuration is done as soon as it starts.
			return timer >= fadeDuration;
		}
		
		public override void StartExecution(){
			timer = 0.0f; //sets the timer for fade to 0.0f

			if(resolvedAudioSource != null){
				switch(fadeType){
					case InOutEnum.In:
						// Fades always run over the full 0 to 1 range, whatever the volume was
						// before.
						resolvedAudioSource.volume = 0.0f; //Sets the initial volume to zero if fading-in, so we can work our way up.
					break;

					case InOutEnum.Out:
						resolvedAudioSource.volume = 1.0f; //Sets the initial volume to one if fading-out, so we can work our way down.
					break;
				}
			}
		}

		public override void UpdateCommand(){
			timer += Time.deltaTime;

			//Lerps the volume, using the fadeType to indicate the lerp-direction
			if(resolvedAudioSource != null){
				// The ratio can pass 1 on the last frame; the AudioSource clamps volume, and
				// FinishExecution sets the exact end value. With fadeDuration 2 and timer 0.5 the
				// ratio is 0.25: 0.25 when fading in, 0.75 when fading out.
				float lerpRatio = timer / fadeDuration;
				float volume = 0.0f;
	
				switch(fadeType){
					case InOutEnum.In:
						volume = lerpRatio;
						break;
	
					case InOutEnum.Out:
						volume = 1.0f - lerpRatio;
						break;
				}
	
				resolvedAudioSource.volume = volume;
			}
		}

		public override void FinishExecution(){
			
			//sets the finished-lerp volumes to ends of Clamp, just to make sure that the lerp ending was correct.
			if(resolvedAudioSource != null){
				switch(fadeType){
					case InOutEnum.In:
						resolvedAudioSource.volume = 1.0f;
						break;

					case InOutEnum.Out:
						resolvedAudioSource.volume = 0.0f;
						break;
				}
			}
		}
	}
}
