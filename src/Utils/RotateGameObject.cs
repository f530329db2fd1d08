/*
 * Spins its own object at Speed degrees per second about one of its starting axes, applied in
 * world space. Start caches the transform and records the starting rotation before calling
 * SetAxis. SetAxis restores that rotation and reads the chosen axis from it.
 */
using UnityEngine;

namespace ZalveTec.Utils
{
    public class RotateGameObject : MonoBehaviour
    {
        public enum AxisName { X, Y, Z }
        public AxisName Axis = AxisName.Z;
        public float Speed = 1;

        Vector3 rotV;
        Transform cachedTransform;
        Quaternion initialRotation;

        void Start()
        {
            cachedTransform = gameObject.transform;
            initialRotation = cachedTransform.rotation;
            SetAxis( Axis );
        }

        void Update()
        {
            // rotV is a world axis, so Rotate is told to use world space.
            cachedTransform.Rotate( rotV, Speed * Time.deltaTime, Space.World );
        }

        public void SetAxis( AxisName axis )
        {
            Axis = axis;
            // A later call snaps the object back to its starting rotation. The axis always comes
            // from that orientation, and earlier spinning is undone. It needs Start to have cached
            // the transform.
            cachedTransform.rotation = initialRotation;
            switch( Axis)
            {
                case AxisName.X:
                    rotV = gameObject.transform.right;
                    break;
                case AxisName.Y:
                    rotV = gameObject.transform.up;
                    break;
                case AxisName.Z:
                    rotV = gameObject.transform.forward;
                    break;
            }
        }
    }
}
