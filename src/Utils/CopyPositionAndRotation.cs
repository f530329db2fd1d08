/*
 * In each LateUpdate, snaps this object's world position and rotation to targetTransform. It
 * therefore follows any change made to the target during Update.
 */
using UnityEngine;

namespace ZalveTec.Utils
{
    [RequireComponent( typeof( Transform ) )]
    public class CopyPositionAndRotation : MonoBehaviour
    {
        public Transform targetTransform;
        Transform cachedTransform;

        void Awake()
        {
            // The Transform is looked up once and reused each frame.
            cachedTransform = gameObject.GetComponent<Transform>();
        }

        void LateUpdate()
        {
            cachedTransform.position = targetTransform.position;
            cachedTransform.rotation = targetTransform.rotation;
        }
    }
}
