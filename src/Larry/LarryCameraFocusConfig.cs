/*
 * Inspector pair of 2D focus offset and expand values, exposed as 3D vectors.
 */
using UnityEngine;

namespace ZalveTec.Larry
{
    [System.Serializable]
    public class LarryCameraFocusConfig
    {
        [SerializeField]
        private Vector2 focusOffset;
        /// <summary>
        /// Vector2 converts implicitly to Vector3, so z is always 0.
        /// </summary>
        public Vector3 Offset { get { return focusOffset; } }
        [SerializeField]
        private Vector2 focusExpand;
        public Vector3 Expand { get { return focusExpand; } }
    }
}
