/*
 * Inspector config that says whether to force a camera aspect ratio and which one.
 */
using UnityEngine;

namespace ZalveTec.Larry
{
    [System.Serializable]
    public class LarryCameraAspectRatioConfig
    {
        [SerializeField]
        private bool forceAspectRatio;
        public bool ForceAspectRatio { get { return forceAspectRatio; } }

        [SerializeField]
        private Vector2 aspectRatio;
        /// <summary>
        /// Width divided by height, so (16, 9) gives about 1.778. A y of zero gives infinity, or
        /// NaN for 0/0, under float division.
        /// </summary>
        public float AspectRatio { get { return aspectRatio.x / aspectRatio.y; } }
    }
}
