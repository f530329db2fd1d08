/*
 * Coroutine building blocks for transform and UI tweens. Each tween steps once per yielded frame,
 * resumes from the target's current value where it can, and ends by setting the exact target; a
 * duration of zero or less jumps straight to it. runParallelOperations and runSequentialOperations
 * compose other enumerators by calling MoveNext themselves, so nested operations advance only
 * while the composite is iterated, and the values they yield are not passed on.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using ZalveTec.Extensions;

namespace ZalveTec.Utils
{
	public static class TweenOperations
	{
		public static IEnumerator setGameObjectActive(GameObject gameObject, bool activeState)
		{
			// Applied on the first MoveNext; the following yield then costs one frame.
			gameObject.SetActive(activeState);
			yield return null;
		}
		
		public static IEnumerator scale(Transform transform, Vector3 startScale, Vector3 targetScale, float duration)
		{
			// Overloads without an easing type return the five-argument iterator with linear
			// easing, and its body starts only on the first MoveNext.
			return scale(transform, startScale, targetScale, duration, Easing.Type.Linear);
		}
		
		public static IEnumerator scale(Transform transform, Vector3 startScale, Vector3 targetScale, float duration, Easing.Type easingType)
		{
			if (duration > 0)
			{
				Easing.Function easingFunc = Easing.GetFunction(easingType);

				// VectorExtension.InverseLerp of the current scale against the range gives the
				// fraction already done, which is then turned into seconds.
				float elapsedTime = VectorExtension.InverseLerp(transform.localScale, startScale, targetScale) * duration;

				while (elapsedTime < duration)
				{
					elapsedTime += Time.deltaTime;
					transform.localScale = Vector3.Lerp(startScale, targetScale, easingFunc.Invoke(0, 1, elapsedTime / duration));
					yield return null;
				}
			}
			transform.localScale = targetScale;
		}

		public static IEnumerator loopScale(Transform transform, Vector3 startScale, Vector3 targetScale, float duration)
		{
			return loopScale(transform, startScale, targetScale, duration, Easing.Type.Linear);
		}

		/// <summary>
		/// Never finishes when duration is positive, so it must be stopped from outside, and inside
		/// runSequentialOperations it blocks every later operation. With a duration of zero or less
		/// it ends at once and leaves the scale untouched.
		/// </summary>
		public static IEnumerator loopScale(Transform transform, Vector3 startScale, Vector3 targetScale, float duration, Easing.Type easingType)
		{
			if (duration > 0)
			{
				Easing.Function easingFunc = Easing.GetFunction(easingType);

				float elapsedTime = VectorExtension.InverseLerp(transform.localScale, startScale, targetScale) * duration;

				while (true)
				{
					elapsedTime += Time.deltaTime;
					// PingPong folds the elapsed time back and forth between 0 and duration. For
					// example, with duration 1 an elapsed time of 1.3 gives 0.7, so the scale is
					// heading back toward startScale.
					transform.localScale = Vector3.Lerp(startScale, targetScale, easingFunc.Invoke(0, 1, Mathf.PingPong(elapsedTime, duration) / duration));
					yield return null;
				}
			}
		}
		
		public static IEnumerator fadeCanvasGroup(CanvasGroup canvasGroup, float startAlpha, float targetAlpha, float duration)
		{
			return fadeCanvasGroup(canvasGroup, startAlpha, targetAlpha, duration, Easing.Type.Linear);
		}
		
		public static IEnumerator fadeCanvasGroup(CanvasGroup canvasGroup, float startAlpha, float targetAlpha, float duration, Easing.Type easingType)
		{
			if (duration > 0)
			{
				Easing.Function easingFunc = Easing.GetFunction(easingType);
				
				float elapsedTime = Mathf.InverseLerp(startAlpha, targetAlpha, canvasGroup.alpha) * duration;

				while (elapsedTime < duration)
				{
					elapsedTime += Time.deltaTime;
					canvasGroup.alpha = Mathf.Lerp(startAlpha, targetAlpha, easingFunc.Invoke(0, 1, elapsedTime / duration));
					yield return null;
				}
			} 
			canvasGroup.alpha = targetAlpha;
		}
		
		public static IEnumerator fadeImageColor(Image image, Color startColor, Color targetColor, float duration)
		{
			return fadeImageColor(image, startColor, targetColor, duration, Easing.Type.Linear);
		}
		
		public static IEnumerator fadeImageColor(Image image, Color startColor, Color targetColor, float duration, Easing.Type easingType)
		{
			if (duration > 0)
			{
				Easing.Function easingFunc = Easing.GetFunction(easingType);

				// Unlike the other tweens, this one always starts from zero, so a fade already in
				// progress restarts from startColor.
				float elapsedTime = 0.0f;

				while (elapsedTime < duration)
				{
					elapsedTime += Time.deltaTime;
					image.color = Color.Lerp(startColor, targetColor, easingFunc.Invoke(0, 1, elapsedTime / duration));
					yield return null;
				}
			}
			image.color = targetColor;
		}
		
		public static IEnumerator translateAnchoredPosition(RectTransform rectTransform, Vector2 startPosition, Vector2 targetPosition, float duration)
		{
			return translateAnchoredPosition(rectTransform, startPosition, targetPosition, duration, Easing.Type.Linear);
		}
		
		public static IEnumerator translateAnchoredPosition(RectTransform rectTransform, Vector2 startPosition, Vector2 targetPosition, float duration, Easing.Type easingType)
		{
			if (duration > 0)
			{
				Easing.Function easingFunc = Easing.GetFunction(easingType);
				
				float elapsedTime = VectorExtension.InverseLerp(rectTransform.anchoredPosition, startPosition, targetPosition) * duration;
				while (elapsedTime < duration)
				{
					elapsedTime += Time.deltaTime;
					rectTransform.anchoredPosition = Vector2.Lerp(startPosition, targetPosition, easingFunc.Invoke(0, 1, elapsedTime / duration));
					yield return null;
				}
			}
			rectTransform.anchoredPosition = targetPosition;
		}
		
		public static IEnumerator runParallelOperations(params IEnumerator[] operations)
		{
			int operationCount = operations.Length;

			// With no operations the coroutine ends at once without yielding.
			if (operationCount > 0)
			{
				bool operationsFinished = false;

				while (!operationsFinished)
				{
					operationsFinished = true;
					for (int i = 0; i < operationCount; i++)
					{
						// The &= operator does not short-circuit, so every operation is stepped on
						// each pass, including ones that have already finished.
						operationsFinished &= !operations[i].MoveNext();
					}
					// Also yields after the pass that finds all operations done. For example,
					// operations that yield once and twice take three frames.
					yield return null;
				}
			}
		}
		
		public static IEnumerator runSequentialOperations(params IEnumerator[] operations)
		{
			int operationCount = operations.Length;

			if (operationCount > 0)
			{
				int i = 0;
				while (i < operationCount)
				{
					// Each operation runs to completion before the next one starts; an operation
					// that ends on its first MoveNext costs no frame.
					while (operations[i].MoveNext())
					{
						yield return null;
					}
					i++;
				}
			}
		}

		/// <summary>
		/// Yields once, so it occupies a single frame in a sequence.
		/// </summary>
		public static IEnumerator emptyOperation()
		{
			yield return null;
		}
	}
}
