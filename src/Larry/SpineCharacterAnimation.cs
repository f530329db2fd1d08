using System;
using UnityEngine;
using ZalveTec.Utils;


namespace ZalveTec.Larry
{	
    /// <summary>
    /// Character animation track list.
    /// </summary>
	[Serializable]
	public class SpineCharacterAnimationTrackList : ReorderableList<SpineCharacterAnimationTrack>
	{

	}

    /// <summary>
    /// Character animation track.
    /// </summary>
	[Serializable]
	public class SpineCharacterAnimationTrack
	{
		/// <summary>
		/// Serialized only for the inspector label; the format pulls in the other fields by name.
		/// </summary>
		[SerializeField,FormatDisplay("{0} [Track: {1}, Loop: {2}, InActiveAnimation: {3}]", "Animation", "TrackIndex", "Loop", "InActiveAnimation")]
		private string displayName;

        /// <summary>
        /// The animation.
        /// </summary>
        [Spine.Unity.SpineAnimation]
        public string Animation;
        /// <summary>
        /// The index of the track.
        /// </summary>
        [Range(0, 9)]
        public int TrackIndex;

        /// <summary>
        /// The loop.
        /// </summary>
        public bool Loop;
        /// <summary>
        /// The in active animation.
        /// </summary>
        public bool InActiveAnimation = true;
	}

    /// <summary>
    /// Character animation.
    /// </summary>
	[Serializable]
	public class SpineCharacterAnimation : CharacterAnimation
	{
        /// <summary>
        /// The tracks.
        /// </summary>
        [ReorderableList(true, "displayName")]
        public SpineCharacterAnimationTrackList Tracks;
	}
}
