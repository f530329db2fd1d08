/*
 * Shows the option buttons of the current dialogue and runs the chosen option's action. On
 * DialogueSystem's start event it builds one DialogueButton for each option whose active
 * expression holds, labels it through LocalisationSystem and colours it by its enabled expression.
 * On the end event it destroys the buttons. A click resolves the option's action, or its disabled
 * action, hides the view with a slide and fade, waits until that action is inactive and starts it
 * through ActionSystem. Input device changes refresh interactability and the selected button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using InControl;

using ZalveTec.Systems;
using ZalveTec.Utils;
using ZalveTec.Databases;
using ZalveTec.StyleDef;
using ZalveTec.Actions;
using ZalveTec.Expressions;
using ZalveTec.Localisation;

namespace ZalveTec.Larry
{
    public class DialogueView : AInterfaceView, CBComponent<DialogueSystem>,
        CBComponent<ExpressionSystem>, CBComponent<LocalisationSystem>,
        CBComponent<ActionSystem>, CBComponent<InputSystem>
    {
        [Header("References")]
        [SerializeField] DialogueButton optionTemplate;
        [SerializeField] RectTransform optionParent;
        [Space]
        [SerializeField] RectTransform appTransform;
        [SerializeField] CanvasGroup appGroup;
        [Space]
        [SerializeField] CBScrollRect optionsScrollRect;

        [Header("Config")]
        [SerializeField] RectTransform standbyPosition;
        [SerializeField] RectTransform activePosition;
        [Space]
        [SerializeField] float activateDuration;
        [SerializeField] float deactivateDuration;
        [Space]
#pragma warning disable
        [CBDatabaseRefType(typeof(ColorsDatabase))]
        [SerializeField] CBDatabaseRef enabledColorRef;
        [CBDatabaseRefType(typeof(ColorsDatabase))]
        [SerializeField] CBDatabaseRef disabledColorRef;

        [Header("RunTime Data")]
        [SerializeField, ReadOnly] List<DialogueButton> optionButtons;
        [SerializeField, ReadOnly] DialogueContext dialogueContext;

        /// <summary>
        /// These fields are static, so every DialogueView shares them and the latest registration
        /// replaces the earlier one for all instances.
        /// </summary>
        static ColorsDatabase colorsDatabase;

        static DialogueSystem dialogueSystem;
        static ExpressionSystem expressionSystem;
        static LocalisationSystem localisationSystem;
        static ActionSystem actionSystem;
        static InputSystem inputSystem;

        Coroutine actionCoroutine;

        public void RegisterSystem(DialogueSystem System) { dialogueSystem = System; }
        public void RegisterSystem(ExpressionSystem expressionSystem) { DialogueView.expressionSystem = expressionSystem; }
        public void RegisterSystem(LocalisationSystem localisationSystem) { DialogueView.localisationSystem = localisationSystem; }
        public void RegisterSystem(ActionSystem System) { actionSystem = System; }
        public void RegisterSystem(InputSystem System) { inputSystem = System; }

        /// <summary>
        /// A missing expression counts as active. Otherwise the ExpressionSystem result must be
        /// true.
        /// </summary>
        static bool isOptionActive(DialogueOptionData optionData)
        {
            bool checkValue = true;

            return optionData.IsActiveExpression == null || expressionSystem.Evaluate(optionData.IsActiveExpression) == checkValue;
        }

        static bool isOptionEnabled(DialogueOptionData optionData)
        {
            bool checkValue = true;

            return optionData.IsEnabledExpression == null || expressionSystem.Evaluate(optionData.IsEnabledExpression) == checkValue;
        }

        /// <summary>
        /// The Text property has already picked the subtitle or text reference, so this only
        /// chooses the matching lookup.
        /// </summary>
        string getOptionText(DialogueOptionData optionData)
        {
            if(optionData.IsSubtitle)
            {
                return localisationSystem.GetSubtitle(optionData.Text);
            }
            else
            {
                return localisationSystem.GetText(optionData.Text);
            }
        }

        /// <summary>
        /// Starts from the enabled colour and swaps in the disabled colour when the enabled
        /// expression is false.
        /// </summary>
        Color getOptionColor(DialogueOptionData optionData)
        {
            ColorsDatabaseEntry colorEntry = colorsDatabase.GetEntry(enabledColorRef);

            if(!isOptionEnabled(optionData))
            {
                colorEntry = colorsDatabase.GetEntry(disabledColorRef);
            }

            return colorEntry.GetColor();
        }

        void Awake()
        {
            //fallback
            if(dialogueSystem == null) RegisterSystem(SystemManager.GetSystem<DialogueSystem>());
            // Each system is fetched only while still null, so one registered earlier is kept.
            // This must finish before OnEnable subscribes to dialogueSystem and inputSystem, and
            // Unity runs Awake first.
            if(expressionSystem == null) RegisterSystem(SystemManager.GetSystem<ExpressionSystem>());
            if(localisationSystem == null) RegisterSystem(SystemManager.GetSystem<LocalisationSystem>());
            if(actionSystem == null) RegisterSystem(SystemManager.GetSystem<ActionSystem>());
            if(inputSystem == null) RegisterSystem(SystemManager.GetSystem<InputSystem>());

            if (colorsDatabase == null) colorsDatabase = CBDatabaseManager.GetDatabase<ColorsDatabase>();
            optionButtons = new List<DialogueButton>();
        }

        void Start()
        {
            SetInputFocus(false);

            // Steps the hide enumerator to its end within this call, with zero duration, rather
            // than running it as a coroutine. The view therefore starts at the standby position
            // with the fade already applied.
            IEnumerator hideOperation = hideInterface(0f);
            while (hideOperation.MoveNext())
            {
            }
        }

        void OnEnable()
        {
            dialogueSystem.StartDialogueEvent += onStartDialogue;
            dialogueSystem.EndDialogueEvent += onEndDialogue;

            inputSystem.InputDeviceChangedEvent += onInputDeviceChanged;
        }

        void OnDisable()
        {
            dialogueSystem.StartDialogueEvent -= onStartDialogue;
            dialogueSystem.EndDialogueEvent -= onEndDialogue;

            inputSystem.InputDeviceChangedEvent -= onInputDeviceChanged;
        }

        void OnDestroy()
        {
            dialogueSystem.StartDialogueEvent -= onStartDialogue;
            dialogueSystem.EndDialogueEvent -= onEndDialogue;

            inputSystem.InputDeviceChangedEvent -= onInputDeviceChanged;
        }

        #region UI
        protected override void updateInteractableState()
        {
            // Interactable and raycast blocking both need focus and input that is not disabled. A
            // view without focus lets clicks through to whatever lies behind it.
            bool interactable = inputFocus && !inputDisabled;

            appGroup.interactable = appGroup.blocksRaycasts = interactable;
        }

        protected override void updateSelectedGameObject()
        {
            // Only for non-pointer input while focused: selecting the first button gives
            // navigation a starting point. With no buttons, nothing is selected.
            if (!InputSystem.IsPointerActive && inputFocus)
            {
                if (optionButtons.Count >= 1)
                {
                    EventSystem.current.SetSelectedGameObject(optionButtons[0].Button.gameObject);
                }
            }
        }

        public override IEnumerator SetVisibilityState(VisibilityStateEnum visibilityState)
        {
            switch (visibilityState)
            {
                case VisibilityStateEnum.Show:
                    return showInterface(activateDuration);
                case VisibilityStateEnum.Hide:
                    return hideInterface(deactivateDuration);
                default:
                    return null;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Slides from standby to active with EaseOutQuart while fading alpha from 0 to 1 over the
        /// same duration. hideInterface runs the exact reverse.
        /// </summary>
        IEnumerator showInterface(float duration)
        {
            return TweenOperations.runParallelOperations
            (
                TweenOperations.translateAnchoredPosition(appTransform, standbyPosition.anchoredPosition, activePosition.anchoredPosition, 
                duration, Easing.Type.EaseOutQuart),
                TweenOperations.fadeCanvasGroup(appGroup, 0f, 1f, duration)
            );
        }

        IEnumerator hideInterface(float duration)
        {
            return TweenOperations.runParallelOperations
            (
                TweenOperations.translateAnchoredPosition(appTransform, activePosition.anchoredPosition, standbyPosition.anchoredPosition,
                duration, Easing.Type.EaseOutQuart),
                TweenOperations.fadeCanvasGroup(appGroup, 1f, 0f, duration)
            );
        }

        void onStartDialogue(DialogueContext context)
        {
            // A second start without an end replaces the old context and destroys its buttons
            // first, so buttons from two dialogues do not pile up.
            if (dialogueContext != null)
            {
                dialogueContext = null;
                clearOptionsButtons();
            }

            dialogueContext = context;

            createOptionsButtons();

            // Returns the options scroll rect to element 0 for the new list when one is assigned.
            if (optionsScrollRect != null)
            {
                optionsScrollRect.Set(0, true);
            }
        }

        void onEndDialogue()
        {
            if (dialogueContext != null)
            {
                dialogueContext = null;
                clearOptionsButtons();
            }
        }

        void createOptionsButtons()
        {
            List<DialogueOptionData> optionDatas = dialogueContext.GetOptions();
            int optionsCount = optionDatas.Count;

            // index is the option's position in the full list, not in optionButtons, because
            // inactive options get no button. Options A (inactive), B and C produce buttons for B
            // and C bound to 1 and 2, which GetOption maps back to the right options.
            for(int i = 0; i < optionsCount; ++i)
            {
                DialogueOptionData optionData = optionDatas[i];

                if (isOptionActive(optionData))
                {
                    // A fresh local copy each iteration. Capturing the for-loop variable i
                    // directly would give every lambda the same final value.
                    int index = i;
                    DialogueButton dialogueButton = Instantiate(optionTemplate, optionParent);
                    dialogueButton.SetText(getOptionText(optionData), getOptionColor(optionData));
                    dialogueButton.Button.onClick.AddListener(() => { onDialogueButtonSubmitted(index); }); ;

                    optionButtons.Add(dialogueButton);
                }
            }
        }

        void clearOptionsButtons()
        {
            foreach (DialogueButton optionButton in optionButtons)
            {
                // Destroy is deferred to the end of the frame, but the list is cleared right away
                // so new buttons start from an empty list.
                Destroy(optionButton.gameObject);
            }

            optionButtons.Clear();
        }

        /// <summary>
        /// Drops focus and waits for the hide tween as a nested coroutine. It then checks each
        /// frame until the action reports itself inactive, and only then hands it to ActionSystem.
        /// </summary>
        IEnumerator startDialogueAction(CBBaseAction action)
        {
            SetInputFocus(false);

            yield return SetVisibilityState(VisibilityStateEnum.Hide);

            while (action.IsActive())
            {
                yield return null;
            }

            actionSystem.StartAction(action);
        }

        #endregion

        #region Callbacks
        void onDialogueButtonSubmitted(int index)
        {
            DialogueOptionData optionData = dialogueContext.GetOption(index);
            // Both actions resolve against the DialogueContext as the exposed property table. The
            // disabled one replaces the normal one when the enabled expression is false.
            CBBaseAction action = optionData.Action.Resolve(dialogueContext);

            if (!isOptionEnabled(optionData))
            {
                action = optionData.DisabledAction.Resolve(dialogueContext);
            }

            // Only one hide-then-start sequence runs at a time. A new submission stops the pending
            // one, so that action is not started.
            if(actionCoroutine != null)
            {
                 StopCoroutine(actionCoroutine);
                 actionCoroutine = null;
            }

            actionCoroutine = StartCoroutine(startDialogueAction(action));
        }

        void onInputDeviceChanged(InputDevice inputDevice)
        {
            // Switching device, for example from mouse to gamepad, re-applies interactability and
            // selects the first button when no pointer is active.
            updateInteractableState();
            updateSelectedGameObject();
        }
        #endregion
    }
}
