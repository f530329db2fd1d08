/*
 * Moves TransformRef along Direction at Speed per second until Distance is used up.
 * FinishExecution then places it exactly on the end point that was computed at start.
 */
using UnityEngine;

namespace ZalveTec.Actions
{
	
	[CBStatementMenuEntry( "Transform/Move")]
	public class MovePositionCommand : CBCommand 
	{
		public Transform TransformRef;
		public Vector3 Direction = new Vector3( 1, 1, 1 );
		public float Speed = 1;

		public float Distance;
		float currentDistance;
		Vector3 targetPosition;

		public MovePositionCommand() {}

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }

        public override bool IsDone()
        {
			return currentDistance <= 0;
        }

        public override void StartExecution()
        {
			currentDistance = Distance;
			// Distance counts in multiples of Direction and not in world units, because Direction
			// is not normalized. The default of (1,1,1) covers about 1.73 units for each unit of
			// Distance.
			targetPosition = TransformRef.position + Direction * Distance;
		}

		public override void FinishExecution()
		{
			TransformRef.position = targetPosition;
		}

		public override void UpdateCommand()
        {
			float frameSpeed = Speed * Time.deltaTime;
			// Clamping to what is left stops the last step from passing the end. For example, 0.3
			// left and a 0.5 step moves only 0.3.
			frameSpeed = Mathf.Min( frameSpeed, currentDistance );
			TransformRef.position += frameSpeed * Direction;
			currentDistance -= frameSpeed;
		}
    }
}
