/*
 * Serializable reference naming an Animator state and layer, with the state kept as a raw string.
 */
using UnityEngine;

namespace ZalveTec.References
{
    [System.Serializable]
    public class AnimatorStateRef : CBRef
    {
        [SerializeField]
        private Animator animator;

        [SerializeField]
        private string state;

        [SerializeField]
        private string layer;

        public Animator Animator
        {
            get
            {
                return animator;
            }
        }

        public string State
        {
            get
            {
                return state;
            }
        }

        /// <summary>
        /// The layer name is converted to an index through GetLayerIndex on each read, so it needs
        /// the animator assigned.
        /// </summary>
        public int Layer
        {
            get
            {
                return animator.GetLayerIndex(layer);
            }
        }
    }
}
