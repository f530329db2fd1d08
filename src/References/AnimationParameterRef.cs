/*
 * Serializable reference to a named Animator parameter. It offers typed setters and getters that
 * run only when an Animator is assigned and reports itself initialized.
 */
using UnityEngine;

namespace ZalveTec.References
{
    [System.Serializable]
    public class AnimationParameterRef : CBRef
    {
        [SerializeField]
        private Animator linkedAnimator;

        [SerializeField]
        private string parameterId;

        public Animator LinkedAnimator
        {
            get
            {
                return linkedAnimator;
            }
        }

        public string ParameterId
        {
            get
            {
                return parameterId;
            }
        }

        /// <summary>
        /// All three setters silently do nothing when the Animator is missing or not yet
        /// initialized. The parameter is always addressed by its string name.
        /// </summary>
        public void SetValue(bool value)
        {
            if (linkedAnimator != null)
            {
                if (linkedAnimator.isInitialized)
                {
                    linkedAnimator.SetBool(parameterId, value);
                }
            }
        }

        public void SetValue(float value)
        {
            if (linkedAnimator != null)
            {
                if (linkedAnimator.isInitialized)
                {
                    linkedAnimator.SetFloat(parameterId, value);
                }
            }
        }

        public void SetValue(int value)
        {
            if (linkedAnimator != null)
            {
                if (linkedAnimator.isInitialized)
                {
                    linkedAnimator.SetInteger(parameterId, value);
                }
            }
        }

        /// <summary>
        /// With no initialized Animator, the getters return false, 0 or 0f. Those defaults look the
        /// same as a parameter that really holds that value.
        /// </summary>
        public bool GetBoolValue()
        {
            if (linkedAnimator != null)
            {
                if (linkedAnimator.isInitialized)
                {
                    return linkedAnimator.GetBool(parameterId);
                }
            }
            return false;
        }

        public int GetIntValue()
        {
            if (linkedAnimator != null)
            {
                if (linkedAnimator.isInitialized)
                {
                    return linkedAnimator.GetInteger(parameterId);
                }
            }
            return 0;
        }

        public float GetFloatValue()
        {
            if (linkedAnimator != null)
            {
                if (linkedAnimator.isInitialized)
                {
                    return linkedAnimator.GetFloat(parameterId);
                }
            }
            return 0;
        }
    }
}
