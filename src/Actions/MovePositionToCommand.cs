/*
 * Moves TransformRef in a straight line to TargetTransform over Duration seconds. StartExecution
 * fixes the direction and speed from the gap at start. UpdateCommand steps along that direction,
 * and IsDone waits on the timer. FinishExecution clears the state and places the mover on the
 * target's current position.
 */
using UnityEngine;

namespace ZalveTec.Actions
{
	[CBStatementMenuEntry( "Transform/Move to" )]
	public class MovePositionToCommand : CBCommand 
	{
		public Transform TransformRef;
		public Transform TargetTransform;
		public float Duration = 1;

		Vector3 direction = Vector3.zero;
		float speed;
		float currentTimer;

		public MovePositionToCommand() {}

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }

        public override bool IsDone()
        {
			return currentTimer >= Duration;
        }

        public override void StartExecution()
        {
			Vector3 distance = TargetTransform.position - TransformRef.position;
			direction = distance.normalized;
			// For example, a gap of 6 units with Duration 2 gives 3 units per second.
			speed = distance.magnitude / Duration;
			currentTimer = 0;
		}

		public override void FinishExecution()
		{
			direction = Vector3.zero;
			speed = 0;
			currentTimer = 0;

			TransformRef.position = TargetTransform.position;
		}

		public override void UpdateCommand()
        {
			float frameSpeed = speed * Time.deltaTime;
			float currentDistance = ( TransformRef.position - TargetTransform.position ).magnitude;
			// The step is capped at the current gap so the mover does not pass the target. The
			// direction itself is never recomputed after start.
			frameSpeed = Mathf.Min( frameSpeed, currentDistance );
			TransformRef.position += direction * frameSpeed;
			// The timer ends the command and the distance does not, so IsDone waits the full
			// Duration even if the mover arrived earlier.
			currentTimer += Time.deltaTime;
        }
    }
}
