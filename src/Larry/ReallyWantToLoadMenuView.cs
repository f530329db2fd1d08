/*
 * Confirmation overlay for loading. Yes starts the load action through the MenuController. No
 * closes the overlay, so the menu beneath is the top of the history again and regains interaction.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalveTec.Larry
{
    public class ReallyWantToLoadMenuView : AMenuControllerView
    {
        //UI
        [SerializeField]
        Button yesButton;

        [SerializeField]
        Button noButton;

        /// <summary>
        /// Listeners are added on enable and removed on disable, so each handler is registered once.
        /// </summary>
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
            // The overlay stays open; only the controller's load action is started.
            controller.LoadGame();
        }

        void onNoButtonSubmitted()
        {
            controller.CloseCurrentOverlay();
        }
    }
}
