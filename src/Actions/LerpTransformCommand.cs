 /*
  * Moves TransformRef toward a point that lies Distance away from Target, on the side the mover
  * starts from, over Duration seconds of real time. StartExecution fixes both end points and the
  * start time. UpdateCommand blends between them by the eased fraction, and IsDone compares the
  * elapsed real time with Duration.
  */
 using UnityEngine;
using ZalveTec.Utils;

namespace ZalveTec.Actions
{
    [CBStatementMenuEntry("Transform/Lerp Transform")]
    public class LerpTransformCommand : CBCommand
    {
   
        public Transform TransformRef;
        public Transform Target;
        public float Duration;
        public float Distance;
        public Easing.Type EasingType;
    
        Vector3 initialPosition;
        Vector3 targetPosition;
        float startTime = 0;
    
        public LerpTransformCommand() { }

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }

        public override void StartExecution()
        {
            initialPosition = TransformRef.transform.position;
            // For example, Target at the origin, a mover at (10,0,0) and Distance 2 give (2,0,0).
            // If the mover and Target share one point, the direction is zero and the end point is
            // Target's position.
            targetPosition = Target.transform.position + Distance * (TransformRef.transform.position - Target.transform.position).normalized;
            // realtimeSinceStartup ignores Time.timeScale, so the move runs at wall-clock speed
            // even when game time is scaled or paused.
            startTime = Time.realtimeSinceStartup;
    
            if (Duration == 0)
            {
                Duration = 1;
            }
        }
    
        public override bool IsDone()
        {
            return (Time.realtimeSinceStartup - startTime)/Duration >= 1;
        }
    
        public override void UpdateCommand()
        {
            if (TransformRef != null)
            {
                float factor = Easing.EvalEasing(EasingType, (Time.realtimeSinceStartup - startTime) / Duration);
                // This is a weighted sum and not a clamped lerp, so easing factors outside 0..1
                // move the object past either end.
                TransformRef.transform.position = initialPosition * (1 - factor) + targetPosition * factor;
            }
        }
    }
}
