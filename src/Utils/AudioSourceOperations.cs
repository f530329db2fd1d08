/*
 * A coroutine that fades an AudioSource's volume toward a target over a duration, one step per
 * yielded frame, with linear easing unless an easing type is given.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ZalveTec.Utils
{
	public static class AudioSourceOperations
	{
		public static IEnumerator FadeVolume(AudioSource audioSource, float startVolume, float targetVolume, float fadeDuration)
		{
			return FadeVolume(audioSource, startVolume, targetVolume, fadeDuration, Easing.Type.Linear);
		}

		public static IEnumerator FadeVolume(AudioSource audioSource, float startVolume, float targetVolume, float fadeDuration, Easing.Type easing)
		{
			if (fadeDuration > 0)
			{
				Easing.Function easingFunc = Easing.GetFunction(easing);
				
				// Resumes from the current volume. For example, start 0, target 1, volume 0.5 and
				// duration 2 give elapsedTime 1, so a half-done fade finishes in the remaining
				// second; InverseLerp clamps the fraction to 0..1.
				float elapsedTime = Mathf.InverseLerp(startVolume, targetVolume, audioSource.volume) * fadeDuration;
				
				while (elapsedTime < fadeDuration)
				{
					elapsedTime += Time.deltaTime;
					audioSource.volume = Mathf.Lerp(startVolume, targetVolume, easingFunc.Invoke(0, 1, elapsedTime / fadeDuration));
					yield return null;
				}
			}
			// Lands exactly on the target after the loop, and at once when fadeDuration is zero or
			// less.
			audioSource.volume = targetVolume;	
		}
	}
}
