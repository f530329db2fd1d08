/*
 * Main menu buttons wired to the shared MenuController. A click either starts a controller action,
 * opens another menu or, while a game is running, opens a confirmation overlay first. Listeners
 * are attached only while the component is enabled. The running-game expression is read at click
 * time, so each choice reflects the state at that moment.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalveTec.References;
using ZalveTec.Utils;
using ZalveTec.Settings;
using ZalveTec.Expressions;

namespace ZalveTec.Larry
{
    public class MainMenuView : AMenuControllerView
    {
        #region Fields

        //UI 'Cause Buggy Events
        [Header("Buttons")]
        [SerializeField]
        Button continueButton;
        [SerializeField]
        Button newGameButton;
        [SerializeField]
        Button savegamesButton;
        [SerializeField]
        Button extrasButton;
        [SerializeField]
        Button optionsButton;
        [SerializeField]
        Button quitButton;

        /// <summary>
        /// Both expressions are read through GetValue: the first only once in Start, the second on
        /// every new-game or quit click.
        /// </summary>
        [Header("Values & Expressions")]
        [SerializeField]
        CBBoolExpressionLink continueButtonExpression;
        [SerializeField]
        CBBoolExpressionLink isGameRunningExpression;

        #endregion

        #region Mono


        void Start()
        {
            // Read once when the view starts, so the continue button keeps this state even if the
            // expression changes later while the view stays alive.
            continueButton.interactable = continueButtonExpression.GetValue();
        }

        void OnEnable()
        {
            // Listeners are added on every enable and removed again on disable, so each handler
            // is registered only once.
            continueButton.onClick.AddListener(onContinueButtonSubmit);
            newGameButton.onClick.AddListener(onNewGameButtonSubmit);
            savegamesButton.onClick.AddListener(onSavegamesGameButtonSubmit);
            extrasButton.onClick.AddListener(onExtrasButtonSubmit);
            optionsButton.onClick.AddListener(onOptionsButtonSubmit);
            quitButton.onClick.AddListener(onQuitButtonSubmit);
        }

        void OnDisable()
        {
            // Disabling runs the same listener removal as destruction, which keeps the
            // registrations balanced with OnEnable.
            OnDestroy();
        }

        void OnDestroy()
        {
            continueButton.onClick.RemoveListener(onContinueButtonSubmit);
            newGameButton.onClick.RemoveListener(onNewGameButtonSubmit);
            savegamesButton.onClick.RemoveListener(onSavegamesGameButtonSubmit);
            extrasButton.onClick.RemoveListener(onExtrasButtonSubmit);
            optionsButton.onClick.RemoveListener(onOptionsButtonSubmit);
            quitButton.onClick.RemoveListener(onQuitButtonSubmit);
        }

        #endregion

        #region Private Methods

        void onContinueButtonSubmit()
        {
            // Interaction on the view's group is switched off before the continue action starts,
            // and this handler never switches it back on.
            group.interactable = false;
            controller.ContinueGame();
        }

        void onNewGameButtonSubmit()
        {
            // With a running game, the restart confirmation opens as an overlay on top of this
            // menu, which stays visible. Otherwise the quiz menu replaces this one in the history.
            if(isGameRunningExpression.GetValue())
            {
                controller.OpenOverlay(MenuController.Menus.ReallyWantToRestartMenu);
            }
            else
            {
                controller.OpenMenu(MenuController.Menus.QuizMenu);
            }
        }

        void onSavegamesGameButtonSubmit()
        {
            controller.OpenMenu(MenuController.Menus.SavegameMenu);
        }

        void onExtrasButtonSubmit()
        {
            controller.OpenMenu(MenuController.Menus.ExtrasMenu);
        }

        void onOptionsButtonSubmit()
        {
            controller.OpenMenu(MenuController.Menus.OptionsMenu);
        }

        void onQuitButtonSubmit()
        {
            // Same split as new game: a running game asks for quit confirmation, otherwise the
            // group is disabled and the quit action starts at once.
            if (isGameRunningExpression.GetValue())
            {
                controller.OpenOverlay(MenuController.Menus.ReallyWantToQuitMenu);
            }
            else
            {
                group.interactable = false;
                controller.QuitGame();
            }
        }

        #endregion
    }
}
