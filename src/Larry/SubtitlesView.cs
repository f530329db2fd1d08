/*
 * Turns SubtitleSystem events into on-screen hover texts, subtitles and titlecards. Each kind has
 * an object pool of display prefabs under its own container, plus a dictionary of the displays
 * currently shown, keyed by the id the event carries. A display event takes a pooled object,
 * copies the text in, activates it and fades it in. A clear event fades the same object out,
 * deactivates it and drops the id. All fades run as coroutines on this view through runEnumerator,
 * which keeps at most one coroutine per display object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZalveTec.Utils;
using ZalveTec.Databases;
using ZalveTec.StyleDef;
using ZalveTec.Systems;

namespace ZalveTec.Larry {
    public class SubtitlesView : MonoBehaviour, CBComponent<SubtitleSystem> {

        [Header("References")]
        [SerializeField] private RectTransform textContainer = default;
        [SerializeField] private RectTransform titlecardContainer = default;
        [SerializeField] private RectTransform subtitleContainer = default;

        [Header("Templates")]
        [SerializeField] private TextDisplay textDisplayPrefab = default;
        [SerializeField] private TitlecardDisplay titlecardDisplayPrefab = default;
        [SerializeField] private SubtitleDisplay subtitleDisplayPrefab = default;
        
        [Header("Config")]
        [SerializeField, CBDatabaseRefType(typeof(ColorsDatabase))] private CBDatabaseRef hoverTextColor = default;
        
        /// <summary>
        /// Static and shared by all instances; subtitleSystem is looked up only while it is unset,
        /// whereas colorDB is reassigned in every Awake.
        /// </summary>
        private static SubtitleSystem subtitleSystem;
        private static ColorsDatabase colorDB;

        private ObjectPool<TextDisplay> textDisplayObjects; //Holds TextDisplayObjects
        private ObjectPool<TitlecardDisplay> titlecardDisplayObjects; //Holds TitlecardDisplayObjects
        private ObjectPool<SubtitleDisplay> subtitleDisplayObjects; //Holds SubtitleDisplayObjects

        /// <summary>
        /// An id present here marks its display as shown, and display events for that id are
        /// ignored until a matching clear removes it.
        /// </summary>
        private Dictionary<string, TextDisplay> activeTexts; //Contains references to all currently active texts on screen
        private Dictionary<string, TitlecardDisplay> activeTitlecards; //Contains references to all currently active Titlecards on screen
        private Dictionary<string, SubtitleDisplay> activeSubtitles; //Contains references to all currently active Subtitle on screen
        /// <summary>
        /// Keyed by the display GameObject's instance ID; an entry stays after its coroutine ends
        /// and is replaced by the next run for that object.
        /// </summary>
        private Dictionary<int, Coroutine> activeVisibilityCoroutines; //Stores references to all currently running visibility-Coroutines

        public void RegisterSystem(SubtitleSystem System) {
            subtitleSystem = System;
        }

        /// <summary>
        /// Resolves a color reference through the shared ColorsDatabase, so Awake must have set
        /// colorDB first.
        /// </summary>
        private static Color getColor(CBDatabaseRef colorRef) {
            return colorDB.GetEntry(colorRef).GetColor();
        }

        /// <summary>
        /// This must finish before OnEnable subscribes, because the handlers use these dictionaries
        /// and pools; Unity calls Awake before OnEnable on the same object.
        /// </summary>
        void Awake() {
            if (subtitleSystem == null) {
                RegisterSystem(SystemManager.GetSystem<SubtitleSystem>());
            }
            colorDB = CBDatabaseManager.GetDatabase<ColorsDatabase>();
            activeTexts = new Dictionary<string, TextDisplay>();
            activeTitlecards = new Dictionary<string, TitlecardDisplay>();
            activeSubtitles = new Dictionary<string, SubtitleDisplay>();
            activeVisibilityCoroutines = new Dictionary<int, Coroutine>();
            textDisplayObjects = new ObjectPool<TextDisplay>(textDisplayPrefab, textContainer, 1);
            titlecardDisplayObjects = new ObjectPool<TitlecardDisplay>(titlecardDisplayPrefab, titlecardContainer, 1);
            subtitleDisplayObjects = new ObjectPool<SubtitleDisplay>(subtitleDisplayPrefab, subtitleContainer, 3);
        }

        /// <summary>
        /// Handlers are attached on enable and detached on disable, so events raised while the view
        /// is disabled are not seen.
        /// </summary>
        void OnEnable() {
            subtitleSystem.DisplayHoverTextEvent += onDisplayHoverTextEvent;
            subtitleSystem.ClearHoverTextEvent += onClearHoverTextEvent;
            subtitleSystem.DisplaySubtitleTextEvent += onDisplaySubtitleTextEvent;
            subtitleSystem.ClearSubtitleTextEvent += onClearSubtitleTextEvent;
            subtitleSystem.DisplayTitlecardEvent += onDisplayTitlecardEvent;
            subtitleSystem.ClearTitlecardEvent += onClearTitlecardEvent;
        }

        void OnDisable() {
            subtitleSystem.DisplayHoverTextEvent -= onDisplayHoverTextEvent;
            subtitleSystem.ClearHoverTextEvent -= onClearHoverTextEvent;
            subtitleSystem.DisplaySubtitleTextEvent -= onDisplaySubtitleTextEvent;
            subtitleSystem.ClearSubtitleTextEvent -= onClearSubtitleTextEvent;
            subtitleSystem.DisplayTitlecardEvent -= onDisplayTitlecardEvent;
            subtitleSystem.ClearTitlecardEvent -= onClearTitlecardEvent;
        }

        /// <summary>
        /// Repeats the removals from OnDisable; removing a handler that is not attached does
        /// nothing.
        /// </summary>
        void OnDestroy() {
            subtitleSystem.DisplayHoverTextEvent -= onDisplayHoverTextEvent;
            subtitleSystem.ClearHoverTextEvent -= onClearHoverTextEvent;
            subtitleSystem.DisplaySubtitleTextEvent -= onDisplaySubtitleTextEvent;
            subtitleSystem.ClearSubtitleTextEvent -= onClearSubtitleTextEvent;
            subtitleSystem.DisplayTitlecardEvent -= onDisplayTitlecardEvent;
            subtitleSystem.ClearTitlecardEvent -= onClearTitlecardEvent;
        }

        /* 
         * Event listeners
         * 
         */
        private void onDisplayHoverTextEvent(string id, HoverTextData textData) {
            // The configured hover color replaces whatever color the event data carried, before
            // the data is copied to the display.
            textData.Color = getColor(hoverTextColor);
            TextDisplay textDisplayObject = null;
            // A second display event for an id already shown does nothing, so its new text is not
            // applied.
            if (!activeTexts.TryGetValue(id, out textDisplayObject)) {
                textDisplayObject = textDisplayObjects.GetPooledObject();
                textDisplayObject.Copy(textData);
                // Activation runs first so the object is visible while it fades in.
                runEnumerator(textDisplayObject.gameObject, TweenOperations.runSequentialOperations(
                    TweenOperations.setGameObjectActive(textDisplayObject.gameObject, true),
                    textDisplayObject.GetVisibilityOperation(VisibilityStateEnum.Show)
                ));
                // The id is recorded at once rather than when the fade ends, so a clear that
                // arrives during the fade still finds it.
                activeTexts.Add(id, textDisplayObject);
            }
        }

        private void onClearHoverTextEvent(string id) {
            TextDisplay textDisplayObject = null;
            if (activeTexts.TryGetValue(id, out textDisplayObject)) {
                // Hides before deactivating so the fade-out plays; deactivating first would cut it
                // off.
                runEnumerator(textDisplayObject.gameObject, TweenOperations.runSequentialOperations(
                    textDisplayObject.GetVisibilityOperation(VisibilityStateEnum.Hide),
                    TweenOperations.setGameObjectActive(textDisplayObject.gameObject, false)
                ));
                // Removed at once, so a new display event for this id is accepted while the
                // fade-out is still running.
                activeTexts.Remove(id);
            }
        }

        /// <summary>
        /// Follows the same flow as hover text, but keeps the color that came with the event.
        /// </summary>
        private void onDisplaySubtitleTextEvent(string id, SubtitleTextData textData) {
            SubtitleDisplay subtitleDisplayObject = null;
            if (!activeSubtitles.TryGetValue(id, out subtitleDisplayObject)) {
                subtitleDisplayObject = subtitleDisplayObjects.GetPooledObject();
                subtitleDisplayObject.Copy(textData);
                runEnumerator(subtitleDisplayObject.gameObject, TweenOperations.runSequentialOperations(
                    TweenOperations.setGameObjectActive(subtitleDisplayObject.gameObject, true),
                    subtitleDisplayObject.SetVisibilityState(VisibilityStateEnum.Show)
                ));
                activeSubtitles.Add(id, subtitleDisplayObject);
            }
        }

        private void onClearSubtitleTextEvent(string id) {
            SubtitleDisplay subtitleDisplayObject = null;
            if (activeSubtitles.TryGetValue(id, out subtitleDisplayObject)) {
                runEnumerator(subtitleDisplayObject.gameObject, TweenOperations.runSequentialOperations(
                    subtitleDisplayObject.SetVisibilityState(VisibilityStateEnum.Hide),
                    TweenOperations.setGameObjectActive(subtitleDisplayObject.gameObject, false)
                ));
                activeSubtitles.Remove(id);
            }
        }

        /// <summary>
        /// Follows the same flow for titlecards, taking the object from the titlecard pool.
        /// </summary>
        private void onDisplayTitlecardEvent(string id, TitlecardTextData textData) {
            TitlecardDisplay titlecardDisplayObject = null;
            if (!activeTitlecards.TryGetValue(id, out titlecardDisplayObject)) {
                titlecardDisplayObject = titlecardDisplayObjects.GetPooledObject();
                titlecardDisplayObject.Copy(textData);
                runEnumerator(titlecardDisplayObject.gameObject, TweenOperations.runSequentialOperations(
                    TweenOperations.setGameObjectActive(titlecardDisplayObject.gameObject, true),
                    titlecardDisplayObject.GetVisibilityOperation(VisibilityStateEnum.Show)
                ));
                activeTitlecards.Add(id, titlecardDisplayObject);
            }
        }

        private void onClearTitlecardEvent(string id) {
            TitlecardDisplay titlecardDisplayObject = null;
            if (activeTitlecards.TryGetValue(id, out titlecardDisplayObject)) {
                runEnumerator(titlecardDisplayObject.gameObject, TweenOperations.runSequentialOperations(
                    titlecardDisplayObject.GetVisibilityOperation(VisibilityStateEnum.Hide),
                    TweenOperations.setGameObjectActive(titlecardDisplayObject.gameObject, false)
                ));
                activeTitlecards.Remove(id);
            }
        }

        /// <summary>
        /// Stops any coroutine already running for this object before starting the new one, so a
        /// show and a hide never fade the same CanvasGroup at once. For example, a clear during a
        /// fade-in cuts the fade-in off and starts the fade-out.
        /// </summary>
        private void runEnumerator(GameObject gameObject, IEnumerator operation) {
            Coroutine activeVisibilityCoroutine;
            if (activeVisibilityCoroutines.TryGetValue(gameObject.GetInstanceID(), out activeVisibilityCoroutine)) {
                activeVisibilityCoroutines.Remove(gameObject.GetInstanceID());
                StopCoroutine(activeVisibilityCoroutine);
            }
            // The coroutine runs on this view and not on the display object, so it keeps running
            // while that object is inactive.
            activeVisibilityCoroutines.Add(gameObject.GetInstanceID(), StartCoroutine(operation));
        }
    }
}
