/*
 * Plays Spine skeleton animations as character animations. Starting one sets each of its tracks on
 * the skeleton's animation state, records it in a per-track-index history and wraps the resulting
 * entries in an active animation. Stopping removes it from each track's history and falls back to
 * the most recent animation still on that track, or empties the track. LateUpdate hands each
 * running animation its configured events. Awake builds the lookup tables and must run before any
 * start or stop.
 */
using Spine.Unity;
using Spine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;
using ZalveTec.Utils;
using ZalveTec.Extensions;
using Random = UnityEngine.Random;

namespace ZalveTec.Larry
{
    /// <summary>
    /// Character animator track runtime data.
    /// </summary>
	[Serializable]
	public class SpineCharacterAnimatorTrackRuntimeData
	{
		/// <summary>
		/// Tracks registered on one track index, keyed by animation identifier; only the first
		/// track added for an identifier is kept.
		/// </summary>
		private Dictionary<string, SpineCharacterAnimationTrack> animationTracks;
		/// <summary>
		/// Start order of identifiers; it may hold stale or repeated ids, which GetMostRecentTrack
		/// discards lazily.
		/// </summary>
		private Stack<string> animationHistory;
		
		public SpineCharacterAnimatorTrackRuntimeData()
		{
			animationTracks = new Dictionary<string, SpineCharacterAnimationTrack>();
			animationHistory = new Stack<string>();
		}
		
		public void Add(string animationId, SpineCharacterAnimationTrack animationTrack)
		{
			if (!animationTracks.ContainsKey(animationId))
			{
				animationTracks.Add(animationId, animationTrack);
			}
			
			// The id is pushed even when already present, so an animation started twice appears
			// twice in the history.
			animationHistory.Push(animationId);
		}
		
		public void Remove(string animationId)
		{
			if (animationTracks.ContainsKey(animationId))
			{
				animationTracks.Remove(animationId);
			}
		}
		
		/// <summary>
		/// Pops stale ids off the top until one still has a track. Example: history A then B with B
		/// on top; after Remove(B), B is popped and A's track is returned. Returns null when the
		/// history runs empty.
		/// </summary>
		public SpineCharacterAnimationTrack GetMostRecentTrack()
		{
			SpineCharacterAnimationTrack animationTrack = null;
			while(animationHistory.Count > 0 && !animationTracks.TryGetValue(animationHistory.Peek(), out animationTrack))
			{
				animationHistory.Pop();
				animationTrack = null;
			}
			
			return animationTrack;
		}
	}

    /// <summary>
    /// Spine character animator.
    /// </summary>
	[RequireComponent(typeof(SkeletonAnimation))]
	[RequireComponent(typeof(MeshRenderer))]
	public class SpineCharacterAnimator : CharacterAnimator
	{
        /// <summary>
        /// Character animation List.
        /// </summary>
		[Serializable]
		public class SpineCharacterAnimationList : ReorderableList<SpineCharacterAnimation>
		{

		}

		/// <summary>
		/// Name of an optional Spine event; when an animation has it, a newly set entry starts at
		/// that event's time.
		/// </summary>
		private static readonly string firstFrameEventID = "FirstFrame";

        /// <summary>
        /// The animations.
        /// </summary>
        [Header("Animations")]
		[SerializeField,ReorderableList(true)]
		private SpineCharacterAnimationList animations;

        /// <summary>
        /// The event collection.
        /// </summary>
        [Header("Events")]
		[SerializeField, ReorderableList(true, "AnimationReference.Name")]
		private CharacterAnimatorEventCollection eventCollection;

        private Dictionary<string, SpineCharacterAnimation> animationDict;
		private Dictionary<string, ReadOnlyCollection<CharacterAnimationEvent>> eventsDict; 
		/// <summary>
		/// Per-track-index history, created the first time an animation uses that index.
		/// </summary>
		private Dictionary<int, SpineCharacterAnimatorTrackRuntimeData> trackRuntimeData;

		private SkeletonAnimation skeletonAnimation;
		private MeshRenderer meshRenderer;
	

		private void Awake()
		{
            skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
            meshRenderer = gameObject.GetComponent<MeshRenderer>();

            animationDict = new Dictionary<string, SpineCharacterAnimation>();
			foreach(SpineCharacterAnimation animation in animations)
			{
				if (!animationDict.ContainsKey(animation.Identifier))
				{
					animationDict.Add(animation.Identifier, animation);
					
				}
			}
			
			eventsDict = new Dictionary<string, ReadOnlyCollection<CharacterAnimationEvent>>();
			if(eventCollection != null)
			{
				eventCollection.GetDictionary(ref eventsDict);
			}
			
			trackRuntimeData = new Dictionary<int, SpineCharacterAnimatorTrackRuntimeData>();
		}
		
		public override void Enable()
		{
            meshRenderer.enabled = true;
        }

		public override void Disable()
		{
            meshRenderer.enabled = false;
        }
		
		private void LateUpdate()
		{
			if (activeAnimations == null)
			{
				activeAnimations = new Dictionary<string, ActiveCharacterAnimation>();
			}

			// Only animations with an entry in the event collection are checked; the others get no
			// time-based events.
			foreach (KeyValuePair<string, ActiveCharacterAnimation> activeAnimEntry in activeAnimations)
			{
				ReadOnlyCollection<CharacterAnimationEvent> events;
				if(eventsDict.TryGetValue(activeAnimEntry.Key, out events))
				{
					activeAnimEntry.Value.CheckEvents(events);
				}
			}
        }
		
		protected override ActiveCharacterAnimation startAnimation(CharacterAnimationReference animationReference, CharacterAnimationParameter animationParameter)
		{
			SpineCharacterAnimation animation = null;
			if (animationDict.TryGetValue(animationReference.Identifier, out animation))
			{
				List<TrackEntry> activeTrackEntries = new List<TrackEntry>(animation.Tracks.Count);

				Skeleton skeleton = skeletonAnimation.Skeleton;
				// Flipping applies to the whole skeleton, so it also affects animations already
				// playing on it.
				skeleton.FlipX = animationParameter.MirrorX;
				skeleton.FlipY = animationParameter.MirrorY;
												
				var state = skeletonAnimation.AnimationState;

				foreach (var track in animation.Tracks.InternalList)
				{
					SpineCharacterAnimatorTrackRuntimeData trackData = null;
					if (!trackRuntimeData.TryGetValue(track.TrackIndex , out trackData))
					{
						trackData = new SpineCharacterAnimatorTrackRuntimeData();
						trackRuntimeData.Add(track.TrackIndex, trackData);
					}

					// Recorded so that stopping another animation on this index can fall back to
					// this one.
					trackData.Add(animation.Identifier, track);
					
					var entry = setAnimationTrack(state, track);

					// Tracks left out here still play, but they do not count toward the active
					// animation's time, limits or completion.
					if (track.InActiveAnimation)
					{
						activeTrackEntries.Add(entry);
					}

					if (animationParameter.OverrideMixDuration)
					{
						entry.MixDuration = animationParameter.MixDuration;
					}
				}

				return new SpineActiveCharacterAnimation(this, animationReference, activeTrackEntries);
            }
			
			return null;
		}
		
		protected override void stopAnimation(CharacterAnimationReference animationReference, CharacterAnimationParameter animationParameter)
		{
			SpineCharacterAnimation animation = null;
			if (animationDict.TryGetValue(animationReference.Identifier, out animation))
			{
				var state = skeletonAnimation.AnimationState;

				foreach (var track in animation.Tracks.InternalList)
				{
					SpineCharacterAnimatorTrackRuntimeData trackData = null;
					if (trackRuntimeData.TryGetValue(track.TrackIndex , out trackData))
					{
						// Removing before the lookup keeps the stopped animation from being chosen
						// as its own fallback, even if its id appears several times in the
						// history.
						trackData.Remove(animation.Identifier);

						TrackEntry entry = null;
						var mostRecentTrack = trackData.GetMostRecentTrack();
						if (mostRecentTrack != null)
						{
							// Re-applies the fallback track; an entry that already plays the same
							// animation name is left untouched.
							entry = setAnimationTrack(state, mostRecentTrack);
						}
						else
						{
							// No animation remains on this index, so the track mixes out to empty
							// over 0.2 seconds.
							entry = clearAnimationTrack(state, track.TrackIndex);
						}

						if (animationParameter.OverrideMixDuration)
						{
							entry.MixDuration = animationParameter.MixDuration;
						}
					}
				}
			}
		}

		private TrackEntry setAnimationTrack(Spine.AnimationState animationState, SpineCharacterAnimationTrack track)
		{
			TrackEntry entry = null;
			if (!String.IsNullOrEmpty(track.Animation))
			{
				entry = animationState.GetCurrent(track.TrackIndex);
				// Reusing a matching entry avoids restarting an animation that is already playing
				// on that track.
				if (entry == null || entry.Animation.Name != track.Animation)
				{
					entry = animationState.SetAnimation(track.TrackIndex, track.Animation, track.Loop);
					
					float eventTime;
					// Only a newly set entry is moved; a reused entry keeps its current time.
					if (entry.Animation.GetEventTime(firstFrameEventID, out eventTime))
					{
						entry.TrackTime = eventTime;
					}
				}
			}
			else
			{
				// An empty animation name empties the track with the same 0.2-second mix that
				// clearing uses.
				entry = animationState.SetEmptyAnimation(track.TrackIndex, 0.2f);
			}

			return entry;
		}

		private TrackEntry clearAnimationTrack(Spine.AnimationState animationState, int trackIndex)
		{
			return animationState.SetEmptyAnimation(trackIndex, 0.2f);
		}
		
		public override Renderer GetRenderer()
		{
			return meshRenderer;
		}

        public override Bounds GetBounds()
        {
            return meshRenderer.bounds;
        }
    }
}
