/*
 * Drives the menu screens as a stack of Menus values whose top entry is the active screen.
 * OpenMenu and CloseCurrentMenu swap one view for another with a hide, a short pause and a show,
 * while overlays show a view on top and only switch off the lower view's interaction. Each
 * transition runs as the single coroutine held in currentCoroutine, and starting a new one stops
 * the previous. Start hides every view at once and then shows the main menu as the first history
 * entry. Game actions are forwarded to configured action links, and input device changes refocus
 * the top view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ZalveTec.References;
using ZalveTec.Actions;
using ZalveTec.Utils;
using ZalveTec.Expressions;
using InControl;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
    public class MenuController : MonoBehaviour, CBComponent<InputSystem>
    {
        #region Public Fields

        public enum Menus
        {
            None,
            StartMenu,
            MainMenu,
            QuizMenu,
            SavegameMenu,
            ExtrasMenu,
            OptionsMenu,
            ReallyWantToQuitMenu,
            ReallyWantToRestartMenu,
            ReallyWantToLoadMenu
        }

        #region Properties


        /// <summary>
        /// Top of the history stack, or None while the history is empty.
        /// </summary>
        public Menus CurrentMenu
        {
            get
            {
                if (menuHistory.Count == 0)
                    return Menus.None;
                return menuHistory.Peek();
            }
        }

        #endregion

        #endregion

        #region Fields

        // Menu References
        [Header("View References")]
        [SerializeField]
        AMenuControllerView startMenuView;
        [SerializeField]
        AMenuControllerView mainMenuView;
        [SerializeField]
        AMenuControllerView quizMenuView;
        [SerializeField]
        AMenuControllerView savegameMenuView;
        [SerializeField]
        AMenuControllerView extrasMenuView;
        [SerializeField]
        AMenuControllerView optionsMenuView;
        [SerializeField]
        AMenuControllerView reallyWantToQuitMenuView;
        [SerializeField]
        AMenuControllerView reallyWantToRestartMenuView;
        [SerializeField]
        AMenuControllerView reallyWantToLoadMenuView;

        // Object References
        [Header("References")]
        [SerializeField]
        Spine.Unity.SkeletonGraphic larryGraphic;

        // Configuration Variables
        [Header("Config")]
        [SerializeField, Spine.Unity.SpineAnimation(dataField: "larryGraphic")]
        string larryFingerpistolAnimation;

        [SerializeField, Spine.Unity.SpineAnimation(dataField: "larryGraphic")]
        string larryWaitAnimation;

        // Action References
        [Header("Actions")]
        [SerializeField]
        CBRequiredActionLink continueGameAction;
        [SerializeField]
        CBRequiredActionLink newGameAction;
        [SerializeField]
        CBRequiredActionLink saveGameAction;
        [SerializeField]
        CBRequiredActionLink loadGameAction;
        [SerializeField]
        CBRequiredActionLink quitGameAction;

        /// <summary>
        /// The one transition coroutine that may be running; every public navigation method stops
        /// it before starting a new one.
        /// </summary>
        Coroutine currentCoroutine;

        #region RuntimeData

        /// <summary>
        /// History of opened menus and overlays. The navigation methods Peek it, so OpenMenu and
        /// OpenOverlay need at least one entry, and the two close methods need at least two.
        /// </summary>
        [Header("RunTime Data")]
        Stack<Menus> menuHistory = new Stack<Menus>();

        #endregion

        #region System Subscriptions

        /// <summary>
        /// A single WaitForSeconds instance shared by all transitions as the 0.1 second pause
        /// between hiding one menu and showing the next.
        /// </summary>
        static YieldInstruction transitionTimer = new WaitForSeconds(0.1f);

        /// <summary>
        /// Static, so all controllers share one input system; Awake fills it only when nothing has
        /// registered one yet.
        /// </summary>
        static InputSystem inputSystem;

        #endregion

        #endregion;

        #region Interface Implementation

        #region CBComponent

        public void RegisterSystem(InputSystem System)
        {
            inputSystem = System;
        }

        #endregion

        #endregion

        #region Mono

        void Awake()
        {
            // Only looked up when RegisterSystem was not called before Awake, because OnEnable
            // subscribes to the system right after.
            if (inputSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<InputSystem>());
            }
        }        

        IEnumerator Start()
        {
            // Every view that getMenuView resolves, which leaves out None and any unassigned
            // reference, is made non-interactive and given a zero-duration hide.
            List<IEnumerator> hideOperations = new List<IEnumerator>();
            foreach(Menus menu in System.Enum.GetValues(typeof(Menus)))
            {
                AMenuControllerView view;
                if(getMenuView(menu, out view))
                {
                    view.DisableInteraction();
                    hideOperations.Add(view.Hide(0));
                }
            }

            IEnumerator hideOperation = TweenOperations.runParallelOperations(hideOperations.ToArray());
            // The combined hide is drained by calling MoveNext in a loop within this frame instead
            // of being yielded, so every view is hidden before the main menu starts showing.
            while (hideOperation.MoveNext()) { }
            // Yielding the returned iterator lets Unity run the main menu's show as a nested
            // coroutine of Start.
            yield return showMainMenu();
        }

        void OnEnable()
        {
            inputSystem.InputDeviceChangedEvent += onInputDeviceChangedEvent;
        }

        void OnDisable()
        {
            inputSystem.InputDeviceChangedEvent -= onInputDeviceChangedEvent;
        }

        void OnDestroy()
        {
            inputSystem.InputDeviceChangedEvent -= onInputDeviceChangedEvent;
        }

        #endregion

        #region Private Methods

        void onInputDeviceChangedEvent(InputDevice inputDevice)
        {
            AMenuControllerView topMenu = null;
            // Acts only when there is a top menu with an assigned view. When the pointer is not
            // active, that view's first selectable is selected in the EventSystem, so directional
            // navigation has a starting point after the device change.
            if (menuHistory.Count > 0 && getMenuView(menuHistory.Peek(), out topMenu))
            {
                if (!InputSystem.IsPointerActive)
                {
                    EventSystem.current.SetSelectedGameObject(topMenu.GetFirstSelectable());
                }
            }
        }

        #endregion

        #region Public Methods

        public IEnumerator showMainMenu()
        {
            // showMenu is an iterator, so this call only creates it. The view starts showing once
            // the caller runs the returned IEnumerator, and by then MainMenu is already on the
            // history stack.
            var operation = showMenu(Menus.MainMenu);

            menuHistory.Push(Menus.MainMenu);

            return operation;
        }

        [ExposeMethod]
        public void TriggerFingerPistols()
        {
            // Plays the finger-pistol animation once on track 0 at double speed, replacing
            // whatever that track was playing. It then queues the wait animation after it on the
            // same track at normal speed.
            Spine.TrackEntry track = larryGraphic.AnimationState.SetAnimation(0, larryFingerpistolAnimation, false);
            track.TimeScale = 2;
            track = larryGraphic.AnimationState.AddAnimation(0, larryWaitAnimation, false, 0);
            track.TimeScale = 1;
        }

        /// <summary>
        /// Each game method only starts its linked action; none of them changes the menu history.
        /// </summary>
        public void ContinueGame()
        {
            continueGameAction.StartAction();
        }

        public void NewGame()
        {
            newGameAction.StartAction();
        }

        public void LoadGame()
        {
            loadGameAction.StartAction();
        }

        public void SaveGame()
        {
            saveGameAction.StartAction();
        }

        public void QuitGame()
        {
            quitGameAction.StartAction();
        }

        public void OpenMenu(Menus targetMenu)
        {
            // Stopping the previous transition first keeps two transitions from showing and hiding
            // views at the same time.
            if (currentCoroutine != null)
            {
                StopCoroutine(currentCoroutine);
                currentCoroutine = null;
            }
            // The history is updated right away, even though the views change over several frames.
            // Example: with [MainMenu], OpenMenu(OptionsMenu) hides MainMenu, waits 0.1 s, shows
            // OptionsMenu and leaves [MainMenu, OptionsMenu].
            currentCoroutine = StartCoroutine(switchMenu(menuHistory.Peek(), targetMenu));

            menuHistory.Push(targetMenu);
        }

        public void CloseCurrentMenu()
        {
            if (currentCoroutine != null)
            {
                StopCoroutine(currentCoroutine);
                currentCoroutine = null;
            }
            // Pop removes the closing menu and Peek then reads the one beneath it, so two entries
            // are needed. With [MainMenu, OptionsMenu], this hides OptionsMenu and shows MainMenu
            // again.
            currentCoroutine = StartCoroutine(switchMenu(menuHistory.Pop(), menuHistory.Peek()));
        }

        public void OpenOverlay(Menus targetMenu)
        {
            if (currentCoroutine != null)
            {
                StopCoroutine(currentCoroutine);
                currentCoroutine = null;
            }
            // Unlike OpenMenu, the current view stays visible; showOverlay only disables its
            // interaction before showing the overlay on top.
            currentCoroutine = StartCoroutine(showOverlay(menuHistory.Peek(), targetMenu));

            menuHistory.Push(targetMenu);
        }

        public void CloseCurrentOverlay()
        {
            if (currentCoroutine != null)
            {
                StopCoroutine(currentCoroutine);
                currentCoroutine = null;
            }

            // The overlay is popped before the menu beneath is read, so that menu becomes the top
            // again and gets its interaction back once the overlay has hidden.
            Menus overlay = menuHistory.Pop();

            currentCoroutine = StartCoroutine(closeOverlay(menuHistory.Peek(), overlay));
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Maps a menu value to its serialized view. It returns false for None and for views left
        /// unassigned, and callers then skip their view step.
        /// </summary>
        private bool getMenuView(Menus menu, out AMenuControllerView menuView)
        {
            menuView = null;
            switch(menu)
            {
                case Menus.StartMenu:
                    menuView = startMenuView;
                    break;
                case Menus.MainMenu:
                    menuView = mainMenuView;
                    break;
                case Menus.QuizMenu:
                    menuView = quizMenuView;
                    break;
                case Menus.SavegameMenu:
                    menuView = savegameMenuView;
                    break;
                case Menus.ExtrasMenu:
                    menuView = extrasMenuView;
                    break;
                case Menus.OptionsMenu:
                    menuView = optionsMenuView;
                    break;
                case Menus.ReallyWantToQuitMenu:
                    menuView = reallyWantToQuitMenuView;
                    break;
                case Menus.ReallyWantToRestartMenu:
                    menuView = reallyWantToRestartMenuView;
                    break;
                case Menus.ReallyWantToLoadMenu:
                    menuView = reallyWantToLoadMenuView;
                    break;
            }

            return menuView != null;
        }

        IEnumerator switchMenu(Menus activeMenu, Menus targetMenu)
        {
            // Hide is given 0.1 and Show 0.3 as durations, with the shared 0.1 second pause
            // between them.
            yield return hideMenu(activeMenu);
            yield return transitionTimer;
            yield return showMenu(targetMenu);
        }

        IEnumerator showOverlay(Menus activeMenu, Menus overlay)
        {
            AMenuControllerView menuView = null;
            if(getMenuView(activeMenu, out menuView))
            {
                menuView.DisableInteraction();
            }
            yield return showMenu(overlay);
        }

        IEnumerator closeOverlay(Menus activeMenu, Menus overlay)
        {
            // The overlay is hidden completely before the view beneath it accepts interaction
            // again.
            yield return hideMenu(overlay);

            AMenuControllerView menuView = null;
            if (getMenuView(activeMenu, out menuView))
            {
                menuView.EnableInteraction();
            }
        }

        IEnumerator hideMenu(Menus menu)
        {
            AMenuControllerView menuView = null;
            if (getMenuView(menu, out menuView))
            {
                // Interaction is disabled before the hide starts rather than after it ends.
                menuView.DisableInteraction();
                yield return menuView.Hide(0.1f);
            }
        }

        IEnumerator showMenu(Menus menu)
        {
            AMenuControllerView menuView = null;
            if(getMenuView(menu, out menuView))
            {
                yield return menuView.Show(0.3f);
                // Interaction is enabled only after the show finishes, and the first selectable
                // gets focus unless the pointer is active.
                menuView.EnableInteraction();
                if(!InputSystem.IsPointerActive)
                {
                    EventSystem.current.SetSelectedGameObject(menuView.GetFirstSelectable());
                }
            }
        }

        #endregion
    }
}
