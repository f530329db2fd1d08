using UnityEngine;

namespace ZalveTec.Utils
{
    /// <summary>
    /// Functional wrapper for <see cref="RaycastHit"/>.
    /// </summary>
    public struct PickInfo
    {
        /// <summary>
        /// A default PickInfo wraps a default RaycastHit, whose collider is null; this is the
        /// "empty" value used for misses.
        /// </summary>
        private RaycastHit hit;

        public PickInfo(RaycastHit hit)
        {
            this.hit = hit;
        }

        public RaycastHit Hit
        {
            get { return hit; }
        }
    }
}
