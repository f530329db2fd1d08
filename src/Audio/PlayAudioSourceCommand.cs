/*
 * Command that plays the resolved AudioSource with its current clip and settings; it is done once
 * the source stops playing, and both skipping and finishing stop it.
 */
using UnityEngine;
using UnityEngine.Playables;

using ZalveTec.Actions;

namespace ZalveTec.Audio{
	[CBStatementMenuEntry("Global/Audio/Play AudioSource")]
	public class PlayAudioSourceCommand : CBCommand{

		[SerializeField] ExposedReference<AudioSource> audioSource;
		AudioSource resolvedAudioSource;
		[SerializeField] bool wait;
		
		public PlayAudioSourceCommand(){}

		public override void ResolveReferences(IExposedPropertyTable resolver){
			resolvedAudioSource = audioSource.Resolve(resolver);
		}


		public override bool Wait(){
			return wait;
		}

		/// <summary>
		/// Reads the source's live state, so a looping source never finishes by itself.
		/// </summary>
		public override bool IsDone(){
			return !resolvedAudioSource.isPlaying;
		}

		public override void StartExecution(){
			resolvedAudioSource.Play();
		}

		public override void SkipExecution(){
			resolvedAudioSource.Stop();
		}

		public override void FinishExecution(){
			resolvedAudioSource.Stop();
		}
	}
}
