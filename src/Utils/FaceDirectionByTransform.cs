/*
 * Each Update turns this object to share FaceTransform's forward axis. The axis can first be
 * flattened onto the plane whose normal is PlaneNormal.
 */
using UnityEngine;

namespace ZalveTec.Utils
{
    [RequireComponent ( typeof( Transform ) )]
    public class FaceDirectionByTransform : MonoBehaviour
    {
        public Transform FaceTransform;
        public bool ProjectOnNormal;
        public Vector3 PlaneNormal;
        Transform cachedTransform;

        void Start()
        {
            cachedTransform = gameObject.GetComponent<Transform>();
        }

        void Update()
        {
            Vector3 faceDirection = FaceTransform.forward;
            if( ProjectOnNormal )
            {
                // Projection removes the part along the normal. For example, forward (0,1,1) with
                // normal up becomes (0,0,1) after normalizing.
                faceDirection = Vector3.ProjectOnPlane( faceDirection, PlaneNormal ).normalized;
            }
            cachedTransform.forward = faceDirection;
        }
    }

}
