/*
 * Plays a PlayableDirector resolved from the action's reference table. ResolveReferences must run
 * before StartExecution or IsDone, because both use the resolved director.
 */
using ZalveTec.Databases;
using UnityEngine;
using UnityEngine.Playables;

namespace ZalveTec.Actions
{
	[CBStatementMenuEntry("Timeline/Play Timeline")]
	[CBStatementTooltip("Plays a Timeline")]
	public class PlayTimelineCommand : CBCommand
	{

		[SerializeField] private ExposedReference<PlayableDirector> timelineRef;
		private PlayableDirector resolvedTimeline;
		[SerializeField] private bool wait;

		public override void ResolveReferences(IExposedPropertyTable resolver)
		{
			resolvedTimeline = timelineRef.Resolve(resolver);
		}

		public override bool  Wait()
		{
			return wait;
		}

		/// <summary>
		/// A paused or stopped timeline counts as done; only the Playing state holds the action.
		/// </summary>
		public override bool IsDone()
		{
			// Wait for Timeline to finish or stop, if it's leeping we want to proceed
			return !(resolvedTimeline.state == PlayState.Playing);
		}

		public override void StartExecution()
		{
			resolvedTimeline.Play();
		}

		/// <summary>
		/// The base method is empty, so a skipped command does not start the timeline.
		/// </summary>
		public override void SkipExecution()
		{
			base.SkipExecution();
		}

	}
}
