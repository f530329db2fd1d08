/*
 * Coroutines that animate a LayoutElement's preferred width or height between two values over a
 * duration, one step per frame, with linear easing unless an easing type is passed. The width and
 * height versions follow identical steps, and each finishes by assigning the exact target.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ZalveTec.Utils
{
	public static class LayoutElementOperations
	{
		public static IEnumerator setPreferredWidthOperation(LayoutElement element, float startWidth, float targetWidth, float duration)
		{
			return setPreferredWidthOperation(element, startWidth, targetWidth, duration, Easing.Type.Linear);
		}
		
		public static IEnumerator setPreferredWidthOperation(LayoutElement element, float startWidth, float targetWidth, float duration, Easing.Type easingType)
		{
			if (duration > 0)
			{
				Easing.Function easingFunc = Easing.GetFunction(easingType);
				
				// Starts at the fraction of the range the current width already covers. For
				// example, start 100, target 200, width 150 and duration 1 give elapsedTime 0.5,
				// so only half a second remains.
				float elapsedTime = Mathf.InverseLerp(startWidth, targetWidth, element.preferredWidth) * duration;

				while (elapsedTime < duration)
				{
					elapsedTime += Time.deltaTime;
					// On the last frame elapsedTime can pass duration; Mathf.Lerp clamps its
					// factor, and the assignment after the loop lands exactly on the target.
					element.preferredWidth = Mathf.Lerp(startWidth, targetWidth, easingFunc.Invoke(0f, 1f, elapsedTime / duration));
					yield return null;
				}
			}
			element.preferredWidth = targetWidth;
		}

		public static IEnumerator setPreferredHeightOperation(LayoutElement element, float startHeight, float targetHeight, float duration)
		{
			return setPreferredHeightOperation(element, startHeight, targetHeight, duration, Easing.Type.Linear);
		}
		
		public static IEnumerator setPreferredHeightOperation(LayoutElement element, float startHeight, float targetHeight, float duration, Easing.Type easingType)
		{
			if (duration > 0)
			{
				Easing.Function easingFunc = Easing.GetFunction(easingType);
				
				// Uses the same resume rule as the width version, based on the current preferred
				// height.
				float elapsedTime = Mathf.InverseLerp(startHeight, targetHeight, element.preferredHeight) * duration;

				while (elapsedTime < duration)
				{
					elapsedTime += Time.deltaTime;
					element.preferredHeight = Mathf.Lerp(startHeight, targetHeight, easingFunc.Invoke(0f, 1f, elapsedTime / duration));
					yield return null;
				}
			}
			element.preferredHeight = targetHeight;
		}
	}
}
