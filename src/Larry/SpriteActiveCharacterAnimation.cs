/*
 * Steps a sprite renderer through a sheet of frames at a fixed rate within a window of frame
 * indices. Start, end and current are exposed as fractions of the sheet length and converted to
 * indices by truncation; each setter reclamps the index and redraws. Update advances playback from
 * elapsed time, and CheckEvents fires the events whose normalized time falls in the span covered
 * since the last check.
 */
using System;
using UnityEngine;
using System.Collections.ObjectModel;

namespace ZalveTec.Larry
{
    /// <summary>
    /// Sprite active character animation.
    /// </summary>
	[Serializable]
	public class SpriteActiveCharacterAnimation : ActiveCharacterAnimation
	{
		/// <summary>
		/// Seconds per frame, so playback runs at six frames per second.
		/// </summary>
		private const float sampleRate = 1.0f / 6.0f;
		private SpriteRenderer renderer;
		private SpriteCharacterAnimationSheet animationSheet;
		
		private int animationStartIndex;
		private int animationEndIndex;
		
		private int currentIndex;
		private float currentTime;
		
		private float previousCurrent = -1f;
		
		public SpriteActiveCharacterAnimation(SpriteRenderer renderer, CharacterAnimationReference animationReference, SpriteCharacterAnimationSheet animationSheet): base(animationReference)
		{
			this.renderer = renderer;
			this.animationSheet = animationSheet;
			
			this.animationStartIndex = 0;
			this.animationEndIndex = animationSheet.Sprites.Length;

			updateIndex();
			updateRenderer();
		}
		
		public override float AnimationStart
		{
			get { return (float)animationStartIndex / (float)animationSheet.Sprites.Length; }
			set
			{
				// Example with 10 sprites: a value of 0.35 gives index 3. If it passes the end
				// index, the two are swapped so start never exceeds end.
				this.animationStartIndex = (int)(value * animationSheet.Sprites.Length);
                if (animationStartIndex > animationEndIndex)
                {
                    int index = animationStartIndex;
                    animationStartIndex = animationEndIndex;
                    animationEndIndex = index;
                }

				currentIndex = Mathf.Clamp(currentIndex, animationStartIndex, animationEndIndex);
                updateIndex();
                updateRenderer();
			}
		}
		
		public override float AnimationEnd
		{
			get { return (float)animationEndIndex / (float)animationSheet.Sprites.Length; }
			set
			{
				animationEndIndex = (int)(value * animationSheet.Sprites.Length);
                if (animationStartIndex > animationEndIndex)
                {
                    int index = animationStartIndex;
                    animationStartIndex = animationEndIndex;
                    animationEndIndex = index;
                }

				currentIndex = Mathf.Clamp(currentIndex, animationStartIndex, animationEndIndex);
				updateIndex();
				updateRenderer();
			}
		}
		
		public override float AnimationCurrent
		{
			get { return currentIndex / (float)animationSheet.Sprites.Length; }
			set
			{
				int current = (int)(value * animationSheet.Sprites.Length);
                currentIndex = current;
                updateIndex();
                updateRenderer();
            }
		}

        public override float AnimationTimeScale
        {
            get { return 1f; }
            set {}
        }

        public override bool IsCompleted
		{
			get { return true; }
		}
		
		public void Update(float time)
		{
			currentTime += time;
			// At most one frame advances per call, even if the elapsed time covers several; the
			// remainder carries over.
			if (currentTime >= sampleRate)
			{
				currentTime -= sampleRate;

				currentIndex += 1;
				updateIndex();
				updateRenderer();
			}
		}
		
		private void updateIndex()
		{
			// The end index is exclusive. Past it, a looping sheet wraps to the window start and a
			// non-looping one holds the window's last frame.
			if (currentIndex >= animationEndIndex)
			{
				currentIndex = animationEndIndex - 1;
				if(animationSheet.Loop)
				{
					currentIndex = animationStartIndex;
				}
			}
		}

		private void updateRenderer()
		{
			// Out-of-range indices and null frames leave the previous sprite shown.
			if(currentIndex >= 0 && currentIndex < animationSheet.Sprites.Length)
			{
				Sprite sprite = animationSheet.Sprites[currentIndex];
				if (sprite != null)
				{
					renderer.sprite = sprite;
				}
			}
		}
        		
		public override void CheckEvents(ReadOnlyCollection<CharacterAnimationEvent> events)
		{
			float length = animationSheet.Sprites.Length;
			// A frame counts as covering up to its end, so with 10 frames, index 2 reports 0.3 and
			// an event at 0.25 fires while that frame shows.
			float current = (currentIndex + 1) / length;
			if (current < previousCurrent)
			{
				// After a wrap the window restarts at the new frame's start, or below zero on the
				// first frame so that events at time 0 fire.
				previousCurrent = currentIndex > 0 ? currentIndex / length : -1f;
			}
			
			for (int eventCount = events.Count, i = 0; i < eventCount; i++)
			{
				if (previousCurrent < events[i].Time && events[i].Time <= current)
				{
					throwAnimationEventOccuredEvent(events[i]);
				}
			}
			
			previousCurrent = current;
		}
	}
}
