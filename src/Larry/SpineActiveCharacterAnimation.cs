using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Spine;
using UnityEngine;

namespace ZalveTec.Larry
{
    /// <summary>
    /// Active character animation.
    /// </summary>
	[Serializable]
	public class SpineActiveCharacterAnimation : ActiveCharacterAnimation
	{
		private TrackEntry mainTrack;
		private List<TrackEntry> trackEntries;
		
		private float start;
		private float previousCurrent = -1f;
		private float end = 1f;
		
		private float timeScale = 1f;
		
		public SpineActiveCharacterAnimation(SpineCharacterAnimator animator, CharacterAnimationReference animationReference, List<TrackEntry> trackEntries): base(animationReference)
		{
			mainTrack = null;
			this.trackEntries = trackEntries;
			foreach(TrackEntry entry in this.trackEntries)
			{
                // The main track is the entry with the longest animation, and it drives the
                // current time and event checks; the first entry is taken even if its Animation is
                // null.
                if (mainTrack == null || (entry.Animation != null && mainTrack.Animation.Duration < entry.Animation.Duration))
                {
                    mainTrack = entry;
                }
				entry.Event +=  onTrackEvent;
				entry.Complete += onTrackCompleted;
			}
		}
		
		public override float AnimationStart
		{
			get { return start; }
			set
			{
				// Start is clamped to 0..1 and never exceeds end; the property setter for end does
				// the same against start, so start <= end always holds.
				float start = Mathf.Min(Mathf.Clamp01(value), this.end);
				if (start != this.start)
				{
					this.start = start;
					updateTrackAnimationLimits();
				}
			}
		}
		
		public override float AnimationEnd
		{
			get { return end; }
			set
			{
				float end = Mathf.Max(Mathf.Clamp01(value), this.start);
				if (end != this.end)
				{
					this.end = end;
					updateTrackAnimationLimits();
				}
			}
		}
		
		public override float AnimationCurrent
		{
			// Returns 0 if mainTrack is null, which happens when there are no track entries.
			get { return mainTrack != null ? mainTrack.TrackTime : 0f;
			}
			set
			{
				updateTrackTime(value);
			}
		}
		
		public override float AnimationTimeScale
		{
			get { return timeScale; }
			set
			{
				timeScale = value;
				updateTrackTimeScale(value);
			}
		}
		
		public override bool IsCompleted
		{
			get 
			{
                // Completion is reached when the main track completes, or else when every
                // non-looping entry has completed; with no entries the result is true.
                if (mainTrack == null || !mainTrack.IsComplete)
                {
                    foreach(TrackEntry entry in trackEntries)
                    {
                        if (!entry.Loop && !entry.IsComplete)
                        {
                            return false;
                        }
                    }
                }

                return true;
			}
		}
        		
		public override void CheckEvents(ReadOnlyCollection<CharacterAnimationEvent> events)
		{
			if (mainTrack != null)
			{
				float current = mainTrack.AnimationTime;
				// A loop back opens the window below the start again, so events at time 0 fire on
				// every pass.
				if (current < previousCurrent)
				{
					previousCurrent = -1f;
				}
				
				for (int eventCount = events.Count, i = 0; i < eventCount; i++)
				{
					// This is a half-open window (previous, current], so an event fires once per
					// frame it is crossed.
					if (previousCurrent < events[i].Time && events[i].Time <= current)
					{
						throwAnimationEventOccuredEvent(events[i]);
					}
				}
				
				previousCurrent = current;
			}
		}
		
		private void onTrackCompleted(TrackEntry trackEntry)
		{
			if (IsCompleted)
			{
				throwAnimationCompletedEvent();
			}
		}
		
		private void onTrackEvent(TrackEntry trackEntry, Spine.Event e)
		{
			// Only "footstep" is handled, compared case-insensitively; every other Spine event is
			// ignored.
			switch(e.Data.Name.ToLower())
			{
			case "footstep":
				throwAnimationEventOccuredEvent(new CharacterAnimationEvent()
                {
                     Type = CharacterAnimationEventType.Sound,
                     IsWalkSound = true
                });
				break;
			}
		}

        private void updateTrackAnimationLimits()
        {
            foreach (TrackEntry entry in trackEntries)
            {
                if (entry.Animation != null)
                {
                    // Start and end are fractions, scaled by each track's own duration; for
                    // example 0.5 on a 2 s animation gives 1 s.
                    entry.AnimationStart = this.start * entry.Animation.Duration;
                    entry.AnimationEnd = this.end * entry.Animation.Duration;

                    // The current time is wrapped into the new window; if the window has zero
                    // length, the time is set to the window start.
                    float length = entry.AnimationEnd - entry.AnimationStart;
                    entry.TrackTime = (length > 0f ? Mathf.Repeat(entry.AnimationTime, length) : 0f) + entry.AnimationStart;
                }
            }
		}

		private void updateTrackTime(float t)
		{
			foreach (TrackEntry entry in trackEntries)
			{
				// All tracks get the same t wrapped into their own range, so tracks of different
				// lengths may end up at different positions. A zero-length range holds its start.
				float length = entry.AnimationEnd - entry.AnimationStart;
				entry.TrackTime = (length > 0f ? Mathf.Repeat(t, length) : 0f) + entry.AnimationStart;
			}
		}
		
		private void updateTrackTimeScale(float t)
		{
			foreach(TrackEntry entry in trackEntries)
			{
				entry.TimeScale = t;
			}
		}
	}
}
