/*
 * Abstract base for a single interface view: it stores input focus and input-disabled flags and
 * leaves visibility animation and interactable and selection updates to subclasses.
 */
using System.Collections;
using UnityEngine;

namespace ZalveTec.Larry
{
    using Utils;

    public abstract class AInterfaceView : MonoBehaviour
    {
        #region Protected Attributes
        protected bool inputFocus;
        protected bool inputDisabled;
        #endregion

        #region Public Methods
        /// <summary>
        /// Both setters refresh the interactable state and the selection together, so subclass
        /// updates should read both flags each time.
        /// </summary>
        public void SetInputFocus(bool state)
        {
            inputFocus = state;
            updateInteractableState();
            updateSelectedGameObject();
        }
        public void SetInputDisabled(bool state)
        {
            inputDisabled = state;
            updateInteractableState();
            updateSelectedGameObject();
        }

        public abstract IEnumerator SetVisibilityState(VisibilityStateEnum visibilityState);
        #endregion

        #region Protected Methods
        protected abstract void updateInteractableState();
        protected abstract void updateSelectedGameObject();
        #endregion
    }
}
