/*
 * Copies the world position, world rotation and local scale of one resolved transform onto
 * another. It does this when the statement starts, and SkipExecution does the same, so skipping
 * still leaves the end state. ResolveReferences must have run first.
 */
using UnityEngine;
using UnityEngine.Playables;
using ZalveTec.Actions;

namespace ZalveTec.Actions
{
	/*
	This class copies the position, rotation and scale of the target object onto the given transform.
	*/

	[CBStatementMenuEntry ("Transform/Set Transform" )]
	[CBStatementTooltip("Sets the Transform of the specified GameObject.")]
	public class SetObjectTransformCommand : CBCommand
	{
		[SerializeField]
		private ExposedReference<Transform> transformRef;

		Transform resolvedTransform;
		[SerializeField]
		private ExposedReference<Transform> target;
		Transform resolvedTarget;

		public SetObjectTransformCommand() { }

		public override void ResolveReferences(IExposedPropertyTable resolver)
		{
			resolvedTarget = target.Resolve(resolver);
			resolvedTransform = transformRef.Resolve(resolver);
		}

        public override void StartExecution()
		{
			resolvedTransform.position = resolvedTarget.position;
			resolvedTransform.rotation = resolvedTarget.rotation;
			// The scale copied is local, so under parents of different scale the world size can
			// still differ.
			resolvedTransform.localScale = resolvedTarget.localScale;
		}

		public override void SkipExecution()
		{
			StartExecution();
		}
	}
}
