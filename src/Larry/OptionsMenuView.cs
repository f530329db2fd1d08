/*
 * Options screen where each toggle shows or hides a paired CanvasGroup section, and the back
 * button saves player prefs. Awake builds one listener per toggle and stores it under the toggle's
 * instance ID, so OnEnable and OnDisable add and remove that same delegate. Start sets each
 * section's initial state from its toggle without any fade. The PlayerPrefsSystem is held
 * statically and fetched from SystemManager in Awake when nothing registered it first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZalveTec.Settings;
using ZalveTec.Utils;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
    public class OptionsMenuView : AMenuControllerView, CBComponent<PlayerPrefsSystem>
    {
        #region Inner Classes, Structs & Enums

        [Serializable]
        class ToggleCanvasGroupPairList : ReorderableList<ToggleCanvasGroupPair> { }

        [Serializable]
        class ToggleCanvasGroupPair
        {
            public Toggle Toggle;
            public CanvasGroup Group;
        }

        #endregion
        #region Fields

        //References
        [Header("References")]
        [SerializeField]
        Button backButton;
        [Space]
        [SerializeField]
        [ReorderableList(cloneExisting: false)]
        ToggleCanvasGroupPairList toggleGroup;

        /// <summary>
        /// Maps a toggle's instance ID to the listener built in Awake; keeping the delegate lets
        /// RemoveListener detach the exact instance that was added.
        /// </summary>
        Dictionary<int, UnityEngine.Events.UnityAction<bool>> toggleActionDict;

        #region SystemSubscriptions

        static PlayerPrefsSystem playerPrefsSystem;

        #endregion

        #endregion

        #region Interface Implementation

        #region CBComponent<PlayerPrefsSystem>

        public void RegisterSystem(PlayerPrefsSystem System)
        {
            playerPrefsSystem = System;
        }

        #endregion

        #endregion

        #region Mono

        private void Awake()
        {
            if(playerPrefsSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<PlayerPrefsSystem>());
            }

            toggleActionDict = new Dictionary<int, UnityEngine.Events.UnityAction<bool>>();

            // Each iteration's closure captures its own tPair, since a foreach variable is scoped
            // per iteration in C#.
            foreach(var tPair in toggleGroup)
            {
                var tAction = new UnityEngine.Events.UnityAction<bool>((t) =>
                {
                    var boolValue = true;
                    // Raycast blocking and interaction switch at once to match the toggle, while
                    // the alpha follows through a fade of duration 0.1 started on this view.
                    tPair.Group.blocksRaycasts = tPair.Group.interactable = t;

                    // The else branch comparing with boolValue, which is true, is reached exactly
                    // when t is true, so every change starts one of the two fades.
                    if (!t)
                    {
                        StartCoroutine(hideSectionOperation(tPair.Group, 0.1f));
                    }
                    else if (t == boolValue)
                    {
                        StartCoroutine(showSectionOperation(tPair.Group, 0.1f));
                    }
                });

                // Dictionary.Add throws if the same toggle appears in two pairs, since both would
                // share one instance ID.
                toggleActionDict.Add(tPair.Toggle.GetInstanceID(), tAction);
            }
        }

        private void Start()
        {        

            foreach (var tPair in toggleGroup)
            {
                // Applies the toggle's current state directly, with alpha set to 1 or 0 and no
                // fade, so each section starts matching its toggle.
                var canvasGroup = tPair.Group;
                var boolValue = tPair.Toggle.isOn;
                tPair.Group.interactable = boolValue;
                canvasGroup.blocksRaycasts = boolValue;
                tPair.Group.alpha = tPair.Toggle.isOn ? 1 : 0;
            }
        }

        private void OnEnable()
        {
            backButton.onClick.AddListener(onBackButtonSubmit);

            foreach (var tPair in toggleGroup)
            {
                UnityEngine.Events.UnityAction<bool> tAction;
                // Only toggles that got a listener in Awake are wired, and the lookup keeps
                // OnEnable and OnDisable matched to the same delegate.
                if(toggleActionDict.TryGetValue(tPair.Toggle.GetInstanceID(), out tAction))
                {
                    tPair.Toggle.onValueChanged.AddListener(tAction);
                }
            }
        }

        private void OnDisable()
        {
            backButton.onClick.RemoveListener(onBackButtonSubmit);

            foreach (var tPair in toggleGroup)
            {
                UnityEngine.Events.UnityAction<bool> tAction;
                if (toggleActionDict.TryGetValue(tPair.Toggle.GetInstanceID(), out tAction))
                {
                    tPair.Toggle.onValueChanged.RemoveListener(tAction);
                }
            }
        }

        private void OnDestroy()
        {
            backButton.onClick.RemoveListener(onBackButtonSubmit);

            foreach (var tPair in toggleGroup)
            {
                UnityEngine.Events.UnityAction<bool> tAction;
                if (toggleActionDict.TryGetValue(tPair.Toggle.GetInstanceID(), out tAction))
                {
                    tPair.Toggle.onValueChanged.RemoveListener(tAction);
                }
            }
        }

        #endregion

        #region Private Methods

        void onBackButtonSubmit()
        {
            // The back button here only saves player prefs; this handler makes no menu change.
            playerPrefsSystem.SavePlayerPrefs();
        }

        IEnumerator showSectionOperation(CanvasGroup group, float duration)
        {
            // Returns the tween iterator directly, so nothing runs until StartCoroutine drives it;
            // the start and end values 0 and 1 are passed with the given duration.
            return TweenOperations.fadeCanvasGroup(group, 0, 1, duration);
        }

        IEnumerator hideSectionOperation(CanvasGroup group, float duration)
        {
            return TweenOperations.fadeCanvasGroup(group, 1, 0, duration);
        }

        #endregion
    }
}
