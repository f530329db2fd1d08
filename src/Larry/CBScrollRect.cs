/*
 * Snaps a ScrollRect's content to discrete pages or child elements and tweens between them. Each
 * frame LateUpdate calls checkLayout, which refreshes the list of active children and, when sizes
 * or the element count changed, the step count; such a change re-snaps instantly to the current
 * step. Next, Prev and Set each refresh the layout, clamp the step index, tween the content's
 * anchored position to the target from getElementPosition, then raise their own event with the
 * current and maximum step. currentElement and maxElement are the state these methods share.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using ZalveTec.Utils;

namespace ZalveTec.Larry
{
	[RequireComponent(typeof(ScrollRect))]
	public class CBScrollRect : UIBehaviour
	{
		#region Nested types
		public enum Type
		{
			Pages,
			Elements,
		}

		public enum Direction
		{
			Vertical,
			InverseVertical,
			Horizontal,
			InverseHorizontal,
		}

		public delegate void PageDelegate(int currentPage, int maxPage);
		#endregion

		#region Events
		public event PageDelegate ScrollToElementEvent;
		public event PageDelegate ScrollToNextElementEvent;
		public event PageDelegate ScrollToPreviousElementEvent;
		#endregion

		#region Configuration data
		[Header("Config")]
		[SerializeField] private Type scrollType;
		[SerializeField] private Direction scrollDirection;

		[Space]
		[SerializeField] private float scrollDuration;
		[SerializeField] private Easing.Type scrollEasingType;
		[SerializeField] private int excludeLastElements;
		#endregion

		#region RunTime data
		[Header("RunTime Data")]
		[SerializeField, ReadOnly] private Rect cachedViewportRect;
		[SerializeField, ReadOnly] private Rect cachedContentRect;
		[SerializeField, ReadOnly] private List<RectTransform> cachedElements;

		[Space]
		[SerializeField, ReadOnly] private int currentElement;
		[SerializeField, ReadOnly] private int maxElement;
		#endregion

		#region Accessors
		public int CurrentElement
		{
			// Floors the stored index at 0, so callers never see a negative step.
			get { return Mathf.Max(currentElement, 0); }
		}

		public int MaxElement
		{
			// The last excludeLastElements steps can't be reached: with 10 elements and 2 excluded
			// this yields 8, so Set clamps targets to 0..7. Never negative.
			get { return Mathf.Max(maxElement - excludeLastElements, 0); }
		}

		public Direction ScrollDirection
		{
			get { return scrollDirection; }
		}
		#endregion

		#region RunTime
		private ScrollRect cachedScrollRect;
		private Coroutine scrollOperation;
		#endregion

		#region Static caches
		/// <summary>
		/// Scratch list shared by every instance; checkLayout clears it, refills it and copies it
		/// out within one call, so nothing is kept in it between calls.
		/// </summary>
		private static List<RectTransform> transformCache = new List<RectTransform>();
		#endregion

		#region MonoBehaviour
		protected override void Awake()
		{
			cachedScrollRect = gameObject.GetComponent<ScrollRect>();
		}

		private void LateUpdate()
		{
			// A size or element-count change re-snaps to the current step with no tween, keeping
			// the content aligned after resizes.
			if (checkLayout())
			{
				Set(CurrentElement, false);
			}
		}
		#endregion

		#region Layout methods
		/// <summary>
		/// Rebuilds the list of active child elements on every call, but recomputes the step count
		/// only when a size or the element count changed. Returns whether it did.
		/// </summary>
		private bool checkLayout()
		{
			bool needsUpdate = false;
			Rect contentRect = cachedScrollRect.content.rect;
			Rect viewportRect = cachedScrollRect.viewport.rect;
			if (cachedContentRect != contentRect || cachedViewportRect != viewportRect)
			{
				cachedContentRect = contentRect;
				cachedViewportRect = viewportRect;
				needsUpdate = true;
			}

			int childCount = cachedScrollRect.content.childCount;

			transformCache.Clear();
			if (transformCache.Capacity < childCount)
			{
				transformCache.Capacity = childCount;
			}

			for (int i = 0; i < childCount; i++)
			{
				Transform child = cachedScrollRect.content.GetChild(i);
				// Inactive children are skipped, so hidden elements neither count as steps nor add
				// to offsets.
				if (child != null && child is RectTransform && child.gameObject.activeSelf)
				{
					transformCache.Add(child as RectTransform);
				}
			}

			cachedElements.Clear();
			foreach (RectTransform child in transformCache)
			{
				cachedElements.Add(child);
			}

			// In Elements mode the count is compared too, since children can be added or toggled
			// without changing the content size.
			if (scrollType == Type.Elements && maxElement != cachedElements.Count)
			{
				needsUpdate = true;
			}

			if (needsUpdate)
			{
				switch (scrollType)
				{
					case Type.Elements:
						maxElement = cachedElements.Count;
						break;
					case Type.Pages:
						switch (scrollDirection)
						{
							case Direction.Horizontal:
							case Direction.InverseHorizontal:
								// Pages: content size over viewport size, rounded; e.g. content
								// 2600 wide in a 1000 viewport gives 2.6, stored as 3.
								maxElement = Mathf.RoundToInt(cachedContentRect.width / cachedViewportRect.width);
								break;
							case Direction.Vertical:
							case Direction.InverseVertical:
								maxElement = Mathf.RoundToInt(cachedContentRect.height / cachedViewportRect.height);
								break;
						}
						break;
				}
			}

			return needsUpdate;
		}
		#endregion

		#region Navigation methods
		public void Next()
		{
			Next(false);
		}

		public void Next(bool instant)
		{
			checkLayout();
			// Clamped to 0..MaxElement-1, so at the last step the index stays put, yet the event
			// still fires.
			currentElement = Mathf.Clamp(CurrentElement + 1, 0, MaxElement - 1);
			updatePosition(instant ? 0 : scrollDuration, instant ? Easing.Type.Linear : scrollEasingType);
			throwScrollToNextElementEvent();
		}

		public void Prev()
		{
			Prev(false);
		}

		public void Prev(bool instant)
		{
			checkLayout();
			currentElement = Mathf.Clamp(CurrentElement - 1, 0, MaxElement - 1);
			updatePosition(instant ? 0 : scrollDuration, instant ? Easing.Type.Linear : scrollEasingType);
			throwScrollToPreviousElementEvent();
		}

		public void Set(int targetElement, bool instant = false)
		{
			checkLayout();
			currentElement = Mathf.Clamp(targetElement, 0, MaxElement - 1);
			updatePosition(instant ? 0 : scrollDuration, instant ? Easing.Type.Linear : scrollEasingType);
			throwScrollToElementEvent();
		}

		private void updatePosition(float duration = 0, Easing.Type easingType = Easing.Type.Linear)
		{
			Vector2 currentPosition = cachedScrollRect.content.anchoredPosition;
			Vector2 newPosition = getElementPosition(CurrentElement);

			// Already at the target: no tween is started and any running one is left alone.
			if (currentPosition != newPosition)
			{
				// A running tween is stopped first so two coroutines never drive the content
				// position at once.
				if (scrollOperation != null)
				{
					StopCoroutine(scrollOperation);
					scrollOperation = null;
				}

				scrollOperation = StartCoroutine(TweenOperations.translateAnchoredPosition(cachedScrollRect.content, currentPosition, newPosition, duration, easingType));
			}
		}
		#endregion

		#region Navigation methods
		private Vector2 getElementPosition(int element)
		{
			// Offset that centres the content in the viewport; with a 1000 viewport and 3000
			// content it is -1000 on x, so in Pages mode Horizontal pages 0, 1, 2 map to x = 1000,
			// 0, -1000 after negation.
			Vector2 centerOffset = (cachedViewportRect.size - cachedContentRect.size) * 0.5f;
			switch (scrollType)
			{
				case Type.Pages:
					Vector2 pageFactor = (cachedViewportRect.size * element);
					return getDirectionVector(centerOffset + pageFactor, scrollDirection);
				case Type.Elements:
					Vector2 elementFactor = getElementPosition(cachedElements, scrollDirection, element);
					// Elements: the result is capped at the length of the centre offset on the
					// scroll axis, e.g. offset -1000 and summed widths 2500 give 1500, negated to
					// -1500 and capped to -1000, so the position stays within ±1000.
					return Vector2.ClampMagnitude(getDirectionVector(centerOffset + elementFactor, scrollDirection), getDirectionVector(centerOffset, scrollDirection).magnitude);
				default:
					return cachedScrollRect.content.anchoredPosition;
			}
		}

		/// <summary>
		/// Keeps only the scroll axis and sets its sign: Horizontal and InverseVertical negate, the
		/// other two keep the value; any other direction gives zero.
		/// </summary>
		private static Vector2 getDirectionVector(Vector2 vector, Direction direction)
		{
			switch (direction)
			{
				case Direction.Horizontal: return new Vector2(-1f * vector.x, 0f);
				case Direction.InverseHorizontal: return new Vector2(vector.x, 0f);
				case Direction.Vertical: return new Vector2(0, vector.y);
				case Direction.InverseVertical: return new Vector2(0, -1f * vector.y);
			}
			return Vector2.zero;
		}

		/// <summary>
		/// Forward directions sum the sizes of elements before the index; inverse ones sum those
		/// after it. With widths 200, 300, 400, index 2 forward gives 500 and index 0 inverse gives
		/// 700. Both axes are summed; getDirectionVector later keeps one.
		/// </summary>
		private static Vector2 getElementPosition(List<RectTransform> elementTransforms, Direction direction, int element)
		{
			Vector2 currentOffset = Vector2.zero;
			if (direction == Direction.Horizontal || direction == Direction.Vertical)
			{
				for (int i = 0; i < element; i++)
				{
					currentOffset += elementTransforms[i].rect.size;
				}
			}
			else if (direction == Direction.InverseHorizontal || direction == Direction.InverseVertical)
			{
				for (int i = elementTransforms.Count - 1; i > element; i--)
				{
					currentOffset += elementTransforms[i].rect.size;
				}
			}
			return currentOffset;
		}
		#endregion

		#region Event throwers
		private void throwScrollToElementEvent()
		{
			if (ScrollToElementEvent != null)
			{
				ScrollToElementEvent(CurrentElement, MaxElement);
			}
		}

		private void throwScrollToNextElementEvent()
		{
			if (ScrollToNextElementEvent != null)
			{
				ScrollToNextElementEvent(CurrentElement, MaxElement);
			}
		}

		private void throwScrollToPreviousElementEvent()
		{
			if (ScrollToPreviousElementEvent != null)
			{
				ScrollToPreviousElementEvent(CurrentElement, MaxElement);
			}
		}
		#endregion
	}
}
