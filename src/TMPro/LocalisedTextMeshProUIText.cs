/*
 * Keeps a TextMeshPro UI label showing the localised text for one text-database reference, and
 * fetches it again whenever the text language changes. The localisation system sits in a static
 * field shared by all instances. Awake takes it from the system manager only when none is
 * registered yet, then caches the text component. OnEnable subscribes to language changes and sets
 * the text at once, while OnDisable and OnDestroy unsubscribe.
 */
using ZalveTec.Databases;
using ZalveTec.Localisation;
using ZalveTec.Systems;
using TMPro;
using UnityEngine;

namespace ZalveTec.TMPro
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class LocalisedTextMeshProUIText : MonoBehaviour, CBComponent<LocalisationSystem>
    {
        /// <summary>
        /// Static, so calling RegisterSystem on any instance switches the system for every
        /// instance.
        /// </summary>
        private static LocalisationSystem localisationSystem;

        private TextMeshProUGUI cachedTextMesh;
        [SerializeField, CBDatabaseRefType(typeof(TextDatabase))]
        private CBDatabaseRef textID;

        public void RegisterSystem(LocalisationSystem localisationSystem) {
            LocalisedTextMeshProUIText.localisationSystem = localisationSystem;
        }

        void Awake() {
            if (localisationSystem == null) {
                RegisterSystem(SystemManager.GetSystem<LocalisationSystem>());
            }
            cachedTextMesh = gameObject.GetComponent<TextMeshProUGUI>();
        }

        void OnEnable() {
            localisationSystem.TextLanguageChangedEvent += new LocalisationSystem.LanguageChangedDelegate(onTextLanguageChanged);
            updateText();
        }

        void OnDisable() {
            localisationSystem.TextLanguageChangedEvent -= new LocalisationSystem.LanguageChangedDelegate(onTextLanguageChanged);
        }

        void OnDestroy() {
            localisationSystem.TextLanguageChangedEvent -= new LocalisationSystem.LanguageChangedDelegate(onTextLanguageChanged);
        }

        private void updateText() {
            cachedTextMesh.SetText(localisationSystem.GetText(textID));
        }

        private void onTextLanguageChanged(CBDatabaseRef languageReference) {
            updateText();
        }
    }
}
