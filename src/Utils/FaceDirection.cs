/*
 * In each LateUpdate, sets this object's world rotation so its forward axis points along
 * Direction, with world up as the up hint.
 */
using UnityEngine;

namespace ZalveTec.Utils
{
    [RequireComponent ( typeof( Transform ) )]
    public class FaceDirection : MonoBehaviour
    {
        public Vector3 Direction;
        Transform cachedTransform;

        void Start()
        {
            cachedTransform = gameObject.GetComponent<Transform>();
        }

        void LateUpdate()
        {
            cachedTransform.rotation = Quaternion.LookRotation( Direction );
        }
    }
}
