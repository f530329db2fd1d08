/*
 * In each LateUpdate, sets this object's local rotation to the inverse of RotationTransform's
 * local rotation. When this object is a child of RotationTransform, that rotation cancels out.
 */
using UnityEngine;

namespace ZalveTec.Utils
{
    [RequireComponent( typeof( Transform ) )]
    public class InvertRotation : MonoBehaviour
    {
        public Transform RotationTransform;
        Transform cachedTransform;

        void Start()
        {
            cachedTransform = gameObject.GetComponent<Transform>();
        }

        void LateUpdate()
        {
            cachedTransform.localRotation = Quaternion.Inverse( RotationTransform.localRotation );
        }
    }
}
