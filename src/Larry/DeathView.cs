/*
 * Death screen view that fades a CanvasGroup in and out and displays a sprite and a line of text.
 * It never takes input: whenever focus or disabled state changes, it keeps the group
 * non-interactable and clears the event system selection.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZalveTec.Larry
{
    using Utils;

    public class DeathView : AInterfaceView
    {
        #region References
        [Header("References")]
        [SerializeField]
        CanvasGroup canvasGroup;
        [SerializeField]
        Image image;
        [SerializeField]
        TextMeshProUGUI text;
        #endregion

        #region Config
        [Header("Config")]
        [SerializeField]
        float showDuration;
        [SerializeField]
        float hideDuration;
        #endregion

        #region Monobehaviour Methods
        private void Start()
        {
            // Draining the zero-duration hide in one go makes the group fully transparent on the
            // first frame, so the screen starts hidden without waiting for a coroutine.
            IEnumerator defaultOperation = hideOperation(0);
            while (defaultOperation.MoveNext()) ;
        }
        #endregion

        #region Public Methods

        public void SetDeath(Sprite sprite, string text)
        {
            image.overrideSprite = sprite;
            this.text.SetText(text);
        }

        #endregion

        #region Protected Methods
        protected override void updateInteractableState()
        {
            canvasGroup.interactable = false;
        }
        protected override void updateSelectedGameObject()
        {
            EventSystem.current.SetSelectedGameObject(null);
        }

        /// <summary>
        /// Returns the fade enumerator unstarted, for the caller to run. Any other enum value gives
        /// null.
        /// </summary>
        public override IEnumerator SetVisibilityState(VisibilityStateEnum visibilityState)
        {
            switch (visibilityState)
            {
                case VisibilityStateEnum.Show:
                    return showOperation(showDuration);
                case VisibilityStateEnum.Hide:
                    return hideOperation(hideDuration);
                default: return null;
            }
        }

        #endregion

        #region Private Methods
        private IEnumerator showOperation(float duration)
        {
            // Show eases out over showDuration from alpha 0 to 1. Hide eases in over hideDuration
            // from 1 to 0.
            return TweenOperations.fadeCanvasGroup(canvasGroup, 0, 1, duration, Easing.Type.EaseOutQuad);
        }
        private IEnumerator hideOperation(float duration)
        {
            return TweenOperations.fadeCanvasGroup(canvasGroup, 1, 0, duration, Easing.Type.EaseInQuad);
        }
        #endregion
    }
}
