/*
 * Keeps the UI Text on the same object showing the localised string for Key, optionally
 * lower-cased or upper-cased. Awake caches the system and the Text. OnEnable subscribes to the
 * language-changed event and refreshes, while OnDisable and OnDestroy unsubscribe, so the text
 * follows language switches only while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalveTec.Systems;
using ZalveTec.Databases;

namespace ZalveTec.Localisation {
	[RequireComponent(typeof(Text))]
	public class LocalisedUIText: MonoBehaviour, CBComponent<LocalisationSystem> {

		public TextTransformEnum Transform;
		[CBDatabaseRefType(typeof(TextDatabase))]
		public CBDatabaseRef Key;
		private Text cachedText;
		private LocalisationSystem localizationSystem;

		public void RegisterSystem(LocalisationSystem System)
		{
			if (localizationSystem == null) {
				localizationSystem = System;
			}
		}

		private void Awake()
		{
			RegisterSystem(SystemManager.GetSystem<LocalisationSystem>());
			cachedText = gameObject.GetComponent<Text>();
		}

		private void OnEnable()
		{
			localizationSystem.TextLanguageChangedEvent += onLanguageChanged;
			UpdateText();
		}

		private void OnDisable()
		{
			localizationSystem.TextLanguageChangedEvent -= onLanguageChanged;
		}

		private void OnDestroy()
		{
			localizationSystem.TextLanguageChangedEvent -= onLanguageChanged;
		}

		private void onLanguageChanged(CBDatabaseRef languageID)
		{
			UpdateText();
		}

		public void UpdateText()
		{
			string text = localizationSystem.GetText(Key);
			// Any other Transform value leaves the text as returned. ToLower and ToUpper use the
			// current culture.
			switch (Transform) {
			case TextTransformEnum.Lowercase:
				text = text.ToLower();
				break;
			case TextTransformEnum.Uppercase:
				text = text.ToUpper();
				break;
			}
				
			cachedText.text = text;
		}
	}
}
