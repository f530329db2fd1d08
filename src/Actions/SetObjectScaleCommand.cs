using UnityEngine;
using UnityEngine.Playables;
using ZalveTec.Actions;

namespace ZalveTec.Actions
{
	/*
	This class sets the local scale of the target object that was passed in.
	*/

	[CBStatementMenuEntry ("Transform/Set Scale" )]
	public class SetObjectScaleCommand : CBCommand
	{
		[SerializeField]
		private ExposedReference<Transform> target;
		Transform resolvedTarget;
		[SerializeField]
		private Vector3 scale;

		public SetObjectScaleCommand() { }

		public override void ResolveReferences(IExposedPropertyTable resolver)
		{
			resolvedTarget = target.Resolve(resolver);
		}

        public override void StartExecution()
		{
			resolvedTarget.localScale = scale;
		}

		/// <summary>
		/// Skipping still sets the scale, so skipped sequences end in the same state.
		/// </summary>
		public override void SkipExecution()
		{
			StartExecution();
		}
	}
}
