/*
 * Shows the Pi app on screen by reacting to events from PiSystem and VoiceOverSystem. A visibility
 * change plays a sound and runs a scale-and-fade tween as a coroutine. Emotion changes go straight
 * to PiAnimator, and voice-over start and stop turn the talk layer on and off. The systems are
 * resolved in Awake so that OnEnable can subscribe. At most one visibility coroutine and one
 * talking coroutine run at a time, because each is stopped before a new one starts.
 */
using ZalveTec.Systems;
using ZalveTec.Utils;
using System.Collections;
using UnityEngine;

namespace ZalveTec.Larry
{
	public class PiView : MonoBehaviour, CBComponent<PiSystem>, CBComponent<VoiceOverSystem>, CBComponent<AudioSystem>
	{
		[Header("References")]
		[SerializeField] private CanvasGroup appGroup;
		[SerializeField] private RectTransform appTransform;

		[Space]
		[SerializeField] private PiAnimator piAnimator;

		[Header("Audio")]
		[SerializeField] private AudioClip showPiAudio;
		[SerializeField] private AudioClip hidePiAudio;

		[Header("Config")]
		[SerializeField] private float showDuration;
		[SerializeField] private float hideDuration;

		/// <summary>
		/// These references are static, so every PiView shares them once any instance has resolved
		/// them.
		/// </summary>
		private static PiSystem piSystem;
		private static VoiceOverSystem voiceOverSystem;
		private static AudioSystem audioSystem;

		private Coroutine talkingCoroutine;
		private Coroutine visibilityCoroutine;

		public void RegisterSystem(PiSystem System)
		{
			piSystem = System;
		}

		public void RegisterSystem(VoiceOverSystem System)
		{
			voiceOverSystem = System;
		}

		public void RegisterSystem(AudioSystem System)
		{
			audioSystem = System;
		}

		/// <summary>
		/// Awake runs before OnEnable, which subscribes to the systems' events and needs these
		/// references to be set.
		/// </summary>
		private void Awake()
		{
			if(piSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<PiSystem>());
			}

			if(voiceOverSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<VoiceOverSystem>());
			}

			if(audioSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<AudioSystem>());
			}
		}

		private void Start()
		{
			// The hide tween runs with zero duration and is drained inside this call without
			// waiting for frames, so the app starts at the tween's hidden end state; calling
			// hideInterface also starts the exit animation.
			IEnumerator operation = hideInterface(0f);

			while(operation.MoveNext())
			{
			}
		}

		private void OnEnable()
		{
			piSystem.PiVisibilityStateChangedEvent += onPiVisibilityStateChangedEvent;
			piSystem.PiEmotionChangedEvent += onPiEmotionChangedEvent;

			voiceOverSystem.PiVoiceOverStartedEvent += onPiVoiceOverStatedEvent;
			voiceOverSystem.PiVoiceOverStoppedEvent += onPiVoiceOverStoppedEvent;
		}

		private void OnDisable()
		{
			piSystem.PiVisibilityStateChangedEvent -= onPiVisibilityStateChangedEvent;
			piSystem.PiEmotionChangedEvent -= onPiEmotionChangedEvent;

			voiceOverSystem.PiVoiceOverStartedEvent -= onPiVoiceOverStatedEvent;
			voiceOverSystem.PiVoiceOverStoppedEvent -= onPiVoiceOverStoppedEvent;
		}

		private void OnDestroy()
		{
			piSystem.PiVisibilityStateChangedEvent -= onPiVisibilityStateChangedEvent;
			piSystem.PiEmotionChangedEvent -= onPiEmotionChangedEvent;

			voiceOverSystem.PiVoiceOverStartedEvent -= onPiVoiceOverStatedEvent;
			voiceOverSystem.PiVoiceOverStoppedEvent -= onPiVoiceOverStoppedEvent;
		}

		private IEnumerator showInterface(float duration)
		{
			// This is not an iterator method, so the enter animation starts as soon as the method
			// is called. The returned enumerator only scales and fades when it is iterated, so the
			// caller must run it as a coroutine or drain it.
			piAnimator.StartEnterAnimation();

			return TweenOperations.runParallelOperations(new IEnumerator[]
			{
				TweenOperations.scale(appTransform, Vector3.zero, Vector3.one, duration),
				TweenOperations.fadeCanvasGroup(appGroup, 0f, 1f, duration),
			});
		}

		private IEnumerator hideInterface(float duration)
		{
			piAnimator.StartExitAnimation();

			// The scale from one to zero and the alpha fade from 1 to 0 run side by side over the
			// same duration.
			return TweenOperations.runParallelOperations(new IEnumerator[]
			{
				TweenOperations.scale(appTransform, Vector3.one, Vector3.zero, duration),
				TweenOperations.fadeCanvasGroup(appGroup, 1f, 0f, duration),
			});
		}

		private void onPiVoiceOverStatedEvent(VoiceOverData data)
		{
			// Any earlier talk watcher is stopped, so only one coroutine follows the current audio
			// source.
			if(talkingCoroutine != null)
			{
				StopCoroutine(talkingCoroutine);
				talkingCoroutine = null;
			}

			// The talk loop on track 1 follows whatever emotion PiAnimator currently holds.
			Spine.TrackEntry trackEntry = piAnimator.StartTalkAnimation();

			talkingCoroutine = StartCoroutine(updateTalkAnimation(trackEntry, data.audioSource));
		}

		private void onPiVoiceOverStoppedEvent()
		{
			if(talkingCoroutine != null)
			{
				StopCoroutine(talkingCoroutine);
				talkingCoroutine = null;
			}

			// The talk layer is cleared even when no talk coroutine was running.
			piAnimator.StopTalkAnimation();
		}

		private void onPiVisibilityStateChangedEvent(VisibilityStateEnum state)
		{
			// Stopping the running tween lets the new state take over midway. The new tween begins
			// from the fixed from-values passed in showInterface or hideInterface, not from where
			// the old one stopped.
			if(visibilityCoroutine != null)
			{
				StopCoroutine(visibilityCoroutine);
				visibilityCoroutine = null;
			}

			// For any other value nothing plays, and the only effect is that the previous tween
			// has been stopped.
			switch(state)
			{
				case VisibilityStateEnum.Show:
				{
					audioSystem.PlaySFX(showPiAudio);
					visibilityCoroutine = StartCoroutine(showInterface(showDuration));
					break;
				}
				case VisibilityStateEnum.Hide:
				{
					audioSystem.PlaySFX(hidePiAudio);
					visibilityCoroutine = StartCoroutine(hideInterface(hideDuration));
					break;
				}
			}
		}

		private void onPiEmotionChangedEvent(PiAnimator.PiEmotionsEnum emotion)
		{
			piAnimator.SetEmotion(emotion);
		}

		private IEnumerator updateTalkAnimation(Spine.TrackEntry trackEntry, AudioSource audioSource)
		{
			// The coroutine yields once per frame until the audio source stops playing, then ends.
			// The talk layer stays on until the stopped event arrives.
			while(audioSource.isPlaying)
			{
				yield return null;
			}
		}
	}
}
