/*
 * Turns voice-over, hotspot and inventory-selection events into display and clear events for three
 * channels: hover text, subtitles and titlecards. Text is resolved by localisation or expression
 * evaluation, and colours come from the colors database. Subtitle display is gated by a bool
 * player pref that Start reads once and the prefs-changed handler keeps current. Each event
 * carries a string id, so a clear can be paired with its display. Payload objects are static and
 * rewritten on every display, so listeners should copy what they need during the callback.
 */
using System;
using ZalveTec.Databases;
using ZalveTec.Expressions;
using ZalveTec.Localisation;
using ZalveTec.Settings;
using ZalveTec.StyleDef;
using ZalveTec.Systems;
using UnityEngine;
using UnityEngine.UI;

namespace ZalveTec.Larry {
    [DisallowMultipleComponent]
    [RequireComponent(typeof(SystemManager))]
    public class SubtitleSystem : CBSystem {

        #region events

        //  events

        public event DisplayHoverTextDelegate DisplayHoverTextEvent;
        /// <summary>
        /// Listeners get the hover id and the shared HoverTextData instance, whose contents are
        /// overwritten by the next hover display.
        /// </summary>
        public delegate void DisplayHoverTextDelegate(string id, HoverTextData textData);

        public event ClearTextDelegate ClearHoverTextEvent;
        /// <summary>
        /// One delegate type serves all three clear events; it carries only the id of what is to be
        /// cleared.
        /// </summary>
        public delegate void ClearTextDelegate(string id);


        /// <summary>
        /// Character lines use the character's KeyId and Pi lines use piSubtitleID, so a listener
        /// can tell speakers apart.
        /// </summary>
        public event DisplaySubtitleTextDelegate DisplaySubtitleTextEvent;
        public delegate void DisplaySubtitleTextDelegate(string id, SubtitleTextData textData);

        /// <summary>
        /// Raised for both character and Pi subtitles, whatever the subtitle setting.
        /// </summary>
        public event ClearTextDelegate ClearSubtitleTextEvent;


        /// <summary>
        /// Titlecard display is not gated by the subtitle setting and always uses titlecardID.
        /// </summary>
        public event DisplayTitlecardDelegate DisplayTitlecardEvent;
        public delegate void DisplayTitlecardDelegate(string id, TitlecardTextData textData);

        /// <summary>
        /// Raised with the same titlecardID that DisplayTitlecard uses.
        /// </summary>
        public event ClearTextDelegate ClearTitlecardEvent;

        #endregion

        #region Local Data

        /// <summary>
        /// Generated once per run when the class is initialised and shared by every instance; the
        /// values differ from run to run, so they mean nothing outside the current session.
        /// </summary>
        private static readonly string piSubtitleID = System.Guid.NewGuid().ToString();
        private static readonly string hoverTextID = System.Guid.NewGuid().ToString();
        private static readonly string titlecardID = System.Guid.NewGuid().ToString();

        //  data objects - avoid some String allocations when throwing Events

        private static readonly HoverTextData hoverTextData = new HoverTextData();
        /// <summary>
        /// DisplaySubtitles and DisplayPiSubtitles both overwrite this one object before raising
        /// the event.
        /// </summary>
        private static readonly SubtitleTextData subtitleTextData = new SubtitleTextData();
        private static readonly TitlecardTextData titlecardTextData = new TitlecardTextData();

        #endregion

        #region dependencies

        //  config

        [Header("Config")]
        [CBDatabaseRefType(typeof(ColorsDatabase))]
        [SerializeField] CBDatabaseRef piColor;

        /// <summary>
        /// Speaker name for Pi subtitles, localised each time a Pi line is displayed.
        /// </summary>
        [CBDatabaseRefType(typeof(TextDatabase))]
        [SerializeField] CBDatabaseRef piName;

        /// <summary>
        /// Player pref whose KeyId onPlayerPrefsChangedEvent compares to pick out the subtitle
        /// toggle among all pref changes.
        /// </summary>
        [Header("Settings Configs")]
        [SerializeField, CBDatabaseRefType(typeof(PlayerPrefsDatabase))] CBDatabaseRef showSubtitlesRef;

        //  dependencies

        [Header("System dependencies")]
        [SerializeField] PlayerPrefsSystem playerPrefsSystem;
        /// <summary>
        /// These and playerPrefsSystem are assigned in the inspector; OnEnable, OnDisable and
        /// OnDestroy dereference them without checks, so each must be set.
        /// </summary>
        [SerializeField] VoiceOverSystem voiceOverSystem;
        [SerializeField] InventorySystem inventorySystem;
        [SerializeField] HotspotSystem hotspotSystem;

        /// <summary>
        /// Turn text references and string expressions into the strings placed on the payloads.
        /// </summary>
        [SerializeField] LocalisationSystem localisationSystem;
        [SerializeField] ExpressionSystem expressionSystem;
        #endregion

        #region runtime data

        /// <summary>
        /// Serialized so the current value shows in the inspector, but Start overwrites it from the
        /// player pref.
        /// </summary>
        [Header("RunTime Data")]
        [SerializeField] bool showSubtitles;

        #endregion

        /// <summary>
        /// Looked up once in Awake instead of on every event.
        /// </summary>
        private CharactersDatabase charactersDB;
        private ItemDatabase itemsDB;
        private ColorsDatabase colorsDB;

        //================================================================================
        // Unity Methods - random order
        //================================================================================

        private void Awake() {
            // Awake runs before OnEnable, so these databases are cached before any subscribed
            // handler can fire.
            charactersDB = CBDatabaseManager.GetDatabase<CharactersDatabase>();
            itemsDB = CBDatabaseManager.GetDatabase<ItemDatabase>();
            colorsDB = CBDatabaseManager.GetDatabase<ColorsDatabase>();
        }

        private void Start() {
            //  Grab initial data from PlayerPrefs
            onPlayerPrefsChangedEvent(showSubtitlesRef);
        }

        /// <summary>
        /// Subscriptions last while the component is enabled; each handler ends in one of the
        /// public display or clear methods.
        /// </summary>
        private void OnEnable() {
            //  Player Prefs-controlled options
            playerPrefsSystem.PlayerPrefsChangedEvent += onPlayerPrefsChangedEvent;

            voiceOverSystem.CharacterVoiceOverStartedEvent += onCharacterVoiceOverStartedEvent;
            voiceOverSystem.CharacterVoiceOverStoppedEvent += onCharacterVoiceOverStoppedEvent;
            voiceOverSystem.PiVoiceOverStartedEvent += onPiVoiceOverStartedEvent;
            voiceOverSystem.PiVoiceOverStoppedEvent += onPiVoiceOverStoppedEvent;

            hotspotSystem.HotspotSelectedEvent += onHotspotSelectedEvent;
            hotspotSystem.HotspotDeselectedEvent += onHotspotDeselectedEvent;

            inventorySystem.SelectedItemChangedEvent += onSelectedItemChangedEvent;
            inventorySystem.SelectedItemClearedEvent += onSelectedItemClearedEvent;
        }

        /// <summary>
        /// Mirrors OnEnable so a disabled system stops reacting to other systems.
        /// </summary>
        private void OnDisable() {
            playerPrefsSystem.PlayerPrefsChangedEvent -= onPlayerPrefsChangedEvent;

            voiceOverSystem.CharacterVoiceOverStartedEvent -= onCharacterVoiceOverStartedEvent;
            voiceOverSystem.CharacterVoiceOverStoppedEvent -= onCharacterVoiceOverStoppedEvent;
            voiceOverSystem.PiVoiceOverStartedEvent -= onPiVoiceOverStartedEvent;
            voiceOverSystem.PiVoiceOverStoppedEvent -= onPiVoiceOverStoppedEvent;

            hotspotSystem.HotspotSelectedEvent -= onHotspotSelectedEvent;
            hotspotSystem.HotspotDeselectedEvent -= onHotspotDeselectedEvent;

            inventorySystem.SelectedItemChangedEvent -= onSelectedItemChangedEvent;
            inventorySystem.SelectedItemClearedEvent -= onSelectedItemClearedEvent;
        }

        /// <summary>
        /// Repeats the OnDisable removals; removing a handler that is not subscribed has no effect,
        /// so running both does not fail.
        /// </summary>
        private void OnDestroy() {
            playerPrefsSystem.PlayerPrefsChangedEvent -= onPlayerPrefsChangedEvent;

            voiceOverSystem.CharacterVoiceOverStartedEvent -= onCharacterVoiceOverStartedEvent;
            voiceOverSystem.CharacterVoiceOverStoppedEvent -= onCharacterVoiceOverStoppedEvent;
            voiceOverSystem.PiVoiceOverStartedEvent -= onPiVoiceOverStartedEvent;
            voiceOverSystem.PiVoiceOverStoppedEvent -= onPiVoiceOverStoppedEvent;

            hotspotSystem.HotspotSelectedEvent -= onHotspotSelectedEvent;
            hotspotSystem.HotspotDeselectedEvent -= onHotspotDeselectedEvent;

            inventorySystem.SelectedItemChangedEvent -= onSelectedItemChangedEvent;
            inventorySystem.SelectedItemClearedEvent -= onSelectedItemClearedEvent;
        }

        //================================================================================
        // Public Methods
        //================================================================================

        /// <summary>
        /// Show the given text as a hover text.
        /// </summary>
        public void DisplayHoverText(CBDatabaseRef textRef) {
            // Overwrites the shared hover payload with the localised string, then raises the event
            // with the fixed hover id.
            hoverTextData.Text = localisationSystem.GetText(textRef);
            throwDisplayHoverTextEvent(hoverTextID, hoverTextData);
        }

        /// <summary>
        /// Show the given text as a hover text.
        /// </summary>
        public void DisplayHoverText(CBStringExpressionData textExpression) {
            // Uses the same hover id as the reference overload, so both overloads feed one hover
            // slot.
            hoverTextData.Text = expressionSystem.Evaluate(textExpression);
            throwDisplayHoverTextEvent(hoverTextID, hoverTextData);
        }

        /// <summary>
        /// Clear the current hover text if there is one.
        /// </summary>
        public void ClearHoverText() {
            throwClearHoverTextEvent(hoverTextID);
        }

        /// <summary>
        /// Show the given text as subtitles for the given character, if subtitles are turned on.
        /// </summary>
        public void DisplaySubtitles(CBDatabaseRef characterRef, CBDatabaseRef textRef) {
            // With subtitles off nothing is raised, though ClearSubtitles still raises its event.
            if (showSubtitles) {
                CharactersDatabaseEntry charDBEntry = charactersDB.GetEntry(characterRef);
                // The character entry supplies only a colour reference, which is then resolved
                // through the colors database.
                ColorsDatabaseEntry colorEntry = colorsDB.GetEntry(charDBEntry.GetTextColor());

                // Spoken lines go through GetSubtitle, while speaker names and hover text use
                // GetText.
                subtitleTextData.Text = localisationSystem.GetSubtitle(textRef);
                subtitleTextData.Speaker = charDBEntry.CharacterName;
                subtitleTextData.Color = colorEntry.GetColor();

                // Keyed by the character's KeyId, so each character has its own subtitle id, which
                // pairs with ClearSubtitles for the same ref.
                throwDisplaySubtitlesEvent(characterRef.KeyId, subtitleTextData);
            }
        }

        //  Pi

        /// <summary>
        /// Show the given text as subtitles for Pi, if subtitles are turned on.
        /// </summary>
        public void DisplayPiSubtitles(CBDatabaseRef textRef) {
            if (showSubtitles) {
                // Pi has no character entry here, so its colour and name come from the piColor and
                // piName config refs.
                ColorsDatabaseEntry colorEntry = colorsDB.GetEntry(piColor);

                subtitleTextData.Text = localisationSystem.GetSubtitle(textRef);
                subtitleTextData.Speaker = localisationSystem.GetText(piName);
                subtitleTextData.Color = colorEntry.GetColor();

                throwDisplaySubtitlesEvent(piSubtitleID, subtitleTextData);
            }
        }

        /// <summary>
        /// Clear the current subtitles for the given character, if there is one.
        /// </summary>
        public void ClearSubtitles(CBDatabaseRef characterRef) {
            // Not gated by showSubtitles, so a line shown before subtitles were turned off still
            // gets its clear event.
            throwClearSubtitlesEvent(characterRef.KeyId);
        }

        //  Pi

        /// <summary>
        /// Clear the current subtitles for Pi, if there is one.
        /// </summary>
        public void ClearPiSubtitles() {
            throwClearSubtitlesEvent(piSubtitleID);
        }

        //  Titlecard

        /// <summary>
        /// Show the given text as a titlecard, of the given colours.
        /// </summary>
        public void DisplayTitlecard(CBDatabaseRef colorRef, CBDatabaseRef textRef) {
            // Titlecards are shown whatever the subtitle setting is.
            ColorsDatabaseEntry colorEntry = colorsDB.GetEntry(colorRef);

            titlecardTextData.Text = localisationSystem.GetText(textRef);
            titlecardTextData.Color = colorEntry.GetColor();

            throwDisplayTitlecardEvent(titlecardID, titlecardTextData);
        }

        /// <summary>
        /// Clear the current titlecard.
        /// </summary>
        public void ClearTitlecard() {
            throwClearTitlecardEvent(titlecardID);
        }

        //================================================================================
        // Event Handling
        //================================================================================

        private void onPlayerPrefsChangedEvent(CBDatabaseRef playerPrefRef) {
            // Every pref change arrives here; only the one whose KeyId matches the subtitle toggle
            // updates showSubtitles.
            if (showSubtitlesRef.KeyId == playerPrefRef.KeyId) {
                showSubtitles = playerPrefsSystem.GetBool(showSubtitlesRef);
            }
        }

        //  VO

        private void onCharacterVoiceOverStartedEvent(CBDatabaseRef characterRef, VoiceOverData data) {
            // The voice-over's reference also serves as the subtitle text reference.
            DisplaySubtitles(characterRef, data.voReference);
        }

        private void onCharacterVoiceOverStoppedEvent(CBDatabaseRef characterRef, VoiceOverData voData) {
            // Clears by the character's KeyId, matching the id used when the subtitle was
            // displayed.
            ClearSubtitles(characterRef);
        }

        private void onPiVoiceOverStartedEvent(VoiceOverData data) {
            DisplayPiSubtitles(data.voReference);
        }

        private void onPiVoiceOverStoppedEvent() {
            ClearPiSubtitles();
        }

        //  Hotspots

        private void onHotspotSelectedEvent(HotspotComponent hotspot) {
            // An expression, when present, takes precedence; a null expression falls back to the
            // hotspot's plain text reference.
            CBStringExpressionData exp = hotspot.GetHoverTextExpression();

            if (exp != null) {
                DisplayHoverText(exp);
            } else {
                DisplayHoverText(hotspot.GetHoverTextReference());
            }
        }

        private void onHotspotDeselectedEvent() {
            ClearHoverText();
        }

        //  Inventory

        private void onSelectedItemChangedEvent(CBDatabaseRef itemRef) {
            // The item's name goes through the hover channel with the same id as hotspot text, so
            // item selection and hotspot hover share one slot.
            ItemDatabaseEntry item = itemsDB.GetEntry(itemRef);
            DisplayHoverText(item.ItemName);
        }

        private void onSelectedItemClearedEvent() {
            ClearHoverText();
        }

        //================================================================================
        // Throw Event Methods
        //================================================================================

        //  Hover Text

        private void throwDisplayHoverTextEvent(string id, HoverTextData textData) {
            // An event with no subscribers is null, and invoking it would throw a
            // NullReferenceException, hence the check.
            if (DisplayHoverTextEvent != null) {
                DisplayHoverTextEvent(id, textData);
            }
        }

        private void throwClearHoverTextEvent(string id) {
            if (ClearHoverTextEvent != null) {
                ClearHoverTextEvent(id);
            }
        }

        //  Subtitles

        private void throwDisplaySubtitlesEvent(string id, SubtitleTextData textData) {
            // Same null guard as the hover raisers; with no listener the subtitle is simply
            // dropped.
            if (DisplaySubtitleTextEvent != null) {
                DisplaySubtitleTextEvent(id, textData);
            }
        }

        private void throwClearSubtitlesEvent(string id) {
            if (ClearSubtitleTextEvent != null) {
                ClearSubtitleTextEvent(id);
            }
        }

        //  Titlecard

        private void throwDisplayTitlecardEvent(string id, TitlecardTextData textData) {
            // With no subscriber nothing is shown, since the titlecard exists only as this event.
            if (DisplayTitlecardEvent != null) {
                DisplayTitlecardEvent(id, textData);
            }
        }

        private void throwClearTitlecardEvent(string id) {
            if (ClearTitlecardEvent != null) {
                ClearTitlecardEvent(id);
            }
        }
    }
}
