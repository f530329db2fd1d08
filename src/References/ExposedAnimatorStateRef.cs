/*
 * Serializable reference to an Animator state and layer, where the Animator is held as an exposed
 * reference and resolved through a table.
 */
using UnityEngine;

namespace ZalveTec.References
{
    [System.Serializable]
    public class ExposedAnimatorStateRef : CBExposedRef
    {
        [SerializeField]
        private ExposedReference<Animator> animator;

        /// <summary>
        /// Stays null until ResolveReferences runs. Animator and Layer depend on it.
        /// </summary>
        private Animator resolvedAnimator = null;

        [SerializeField]
        private string state;

        [SerializeField]
        private string layer;

        public Animator Animator
        {
            get
            {
                return resolvedAnimator;
            }
        }

        /// <summary>
        /// Returns the hash that Unity's static Animator.StringToHash computes from the state name,
        /// not the name itself.
        /// </summary>
        public int State
        {
            get
            {
                return Animator.StringToHash(state);
            }
        }

        public int Layer
        {
            get
            {
                return resolvedAnimator.GetLayerIndex(layer);
            }
        }

        /// <summary>
        /// Must be called before Layer is read, because Layer calls GetLayerIndex on the resolved
        /// Animator.
        /// </summary>
        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            resolvedAnimator = animator.Resolve(resolver);
        }
    }
}
