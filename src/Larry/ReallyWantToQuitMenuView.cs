/*
 * Confirmation overlay for quitting, opened by the main menu while a game runs. Yes starts the
 * quit action and no closes the overlay. Submit and cancel events sent to this view go to the same
 * button handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ZalveTec.Larry
{
    public class ReallyWantToQuitMenuView : AMenuControllerView, ISubmitHandler, ICancelHandler
    {
        //UI
        [Header("Buttons")]
        [SerializeField]
        Button yesButton;

        [SerializeField]
        Button noButton;

        void OnEnable()
        {
            yesButton.onClick.AddListener(onYesButtonSubmitted);
            noButton.onClick.AddListener(onNoButtonSubmitted);
        }

        void OnDisable()
        {
            yesButton.onClick.RemoveListener(onYesButtonSubmitted);
            noButton.onClick.RemoveListener(onNoButtonSubmitted);
        }

        void OnDestroy()
        {
            yesButton.onClick.RemoveListener(onYesButtonSubmitted);
            noButton.onClick.RemoveListener(onNoButtonSubmitted);
        }

        void onYesButtonSubmitted()
        {
            controller.QuitGame();
        }

        void onNoButtonSubmitted()
        {
            controller.CloseCurrentOverlay();
        }

        #region ISubmitHandler

        public void OnSubmit(BaseEventData eventData)
        {
            // Invoking the click event runs the registered listeners, so submit acts as yes only
            // while OnEnable has attached them.
            yesButton.onClick.Invoke();
        }

        #endregion

        #region ICanelHandler

        public void OnCancel(BaseEventData eventData)
        {
            noButton.onClick.Invoke();
        }

        #endregion
    }
}
