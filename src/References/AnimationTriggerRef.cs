/*
 * Serializable reference to a named trigger on an Animator.
 */
using UnityEngine;

namespace ZalveTec.References
{
    [System.Serializable]
    public class AnimationTriggerRef : CBRef
    {
        [SerializeField]
        private Animator linkedAnimator;

        [SerializeField]
        private string triggerId;

        public Animator LinkedAnimator
        {
            get
            {
                return linkedAnimator;
            }
        }

        public string TriggerId
        {
            get
            {
                return triggerId;
            }
        }

        /// <summary>
        /// ResetTrigger clears the trigger and SetTrigger raises it. Both address it by name, and
        /// neither checks whether an Animator is assigned.
        /// </summary>
        public void ResetTrigger()
        {
            linkedAnimator.ResetTrigger(triggerId);
        }

        public void SetTrigger()
        {
            linkedAnimator.SetTrigger(triggerId);
        }
    }
}
