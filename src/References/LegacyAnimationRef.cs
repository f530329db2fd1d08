/*
 * Wraps an Animation component and a clip name, both set through serialized fields, so callers can
 * play, stop or query that one named clip without passing the name around.
 */
namespace ZalveTec.References
{
	using System;
	using UnityEngine;

	[Serializable]
	public class LegacyAnimationRef : CBRef
	{
		[SerializeField] private Animation linkedAnimationComponent;
		[SerializeField] private string animationName;

		public Animation LinkedAnimationComponent
		{
			get
			{
				return linkedAnimationComponent;
			}
		}

		public void Play()
		{
			linkedAnimationComponent.Play(animationName);
		}

		public void Stop()
		{
			linkedAnimationComponent.Stop(animationName);
		}

		public bool IsPlaying()
		{
			return linkedAnimationComponent.IsPlaying(animationName);
		}
	}
}
