/*
 * Confirmation overlay for starting over while a game is running: yes goes on to the quiz menu,
 * and no only closes the overlay.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalveTec.Larry
{
    public class ReallyWantToRestartMenuView : AMenuControllerView
    {
        #region Fields

        //UI
        [Header("Buttons")]
        [SerializeField]
        Button yesButton;

        [SerializeField]
        Button noButton;

        #endregion

        #region Mono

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

        #endregion

        #region Private Methods

        void onYesButtonSubmitted()
        {
            // The overlay is popped first, so the history top is the menu beneath it again.
            // OpenMenu then stops the close transition, switches away from that menu and pushes
            // QuizMenu. With [MainMenu, ReallyWantToRestartMenu], the history ends as [MainMenu,
            // QuizMenu].
            controller.CloseCurrentOverlay();
            controller.OpenMenu(MenuController.Menus.QuizMenu);
        }

        void onNoButtonSubmitted()
        {
            controller.CloseCurrentOverlay();
        }

        #endregion
    }



}
