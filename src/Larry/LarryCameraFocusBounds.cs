/*
 * Scene marker that supplies a focus box, with center and size set in the inspector, to the camera
 * focus command.
 */
using UnityEngine;

namespace ZalveTec.Larry
{
    public class LarryCameraFocusBounds : MonoBehaviour
    {
        [Header("Config"), SerializeField]
        private Vector3 boundsCenter = Vector3.zero;
        [SerializeField]
        private Vector3 boundsSize = Vector3.right + Vector3.up;

        public Bounds GetBounds()
        {
            return new Bounds(boundsCenter, boundsSize);
        }
    }
}
