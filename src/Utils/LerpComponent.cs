 /*
  * Moves its own GameObject, after Lerp is called, toward a point that lies Distance from Target
  * on the side it starts from. The move is eased over Duration seconds of real time. Lerp stores
  * the settings, fixes both end points and the start time, and sets lerping. Each LateUpdate then
  * writes the blended position and clears lerping once the elapsed fraction reaches 1.
  */
 using UnityEngine;
using ZalveTec.Utils;

namespace ZalveTec.Utils
{
    public class LerpComponent : MonoBehaviour
    {
        public Transform Target;
        public float Duration;
        public float Distance;
        public Easing.Type EasingType;

        bool lerping;
    
        Vector3 initialPosition;
        Vector3 targetPosition;
        float startTime = 0;
    
        void Start()
        {
            lerping = false;
        }
    
        public bool isLerping()
        {
            return lerping;
        }
    
        public void Lerp(Transform Target, float Duration, float Distance, Easing.Type EasingType)
        {
            this.Target = Target;
            this.Duration = Duration;
            this.Distance = Distance;
            this.EasingType = EasingType;
            
            initialPosition = gameObject.transform.position;
            // For example, a start at (10,0,0), Target at the origin and Distance 2 give the end
            // point (2,0,0).
            targetPosition = this.Target.transform.position + this.Distance * (gameObject.transform.position - this.Target.transform.position).normalized;
            startTime = Time.realtimeSinceStartup;
    
            // A zero duration becomes one second, so the elapsed fraction stays finite.
            if (this.Duration == 0)
            {
                this.Duration = 1;
            }
            lerping = true;
        }
    
        void LateUpdate()
        {
            if (lerping)
            {
                float factor = Easing.EvalEasing(EasingType, (Time.realtimeSinceStartup - startTime) / Duration);
                // This is an unclamped weighted sum, so easing factors outside 0..1 overshoot the
                // end points.
                gameObject.transform.position = initialPosition * (1 - factor) + targetPosition * factor;
                // The frame that reaches a fraction of 1 still writes its position before the flag
                // clears.
                lerping = ((Time.realtimeSinceStartup - startTime) / Duration >= 1) ? false : true;
            }
        }
    }
}
