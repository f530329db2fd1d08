using System;
using System.Collections.Generic;
using UnityEngine;


namespace ZalveTec.Localisation {
	//Holds a single localised text and the text content.
	[Serializable]
	public class LocalisedText {
		public string Id;
		public string Text;

		public LocalisedText( string id, string text ) {
			Id = id;
			Text = text;
		}
	}

	//Holds a collection of localisable texts (contents) in a single language
	public class LocalisedTextList : ScriptableObject {
		public List<LocalisedText> TextList;

		// internal lookup dictionary for faster access
		public Dictionary<string, LocalisedText> TextDict;


		//Init default List and Dictionary
		private void OnEnable( ) {
			// A freshly created asset has no serialized list yet, and the dictionary build below
			// needs one.
			if ( TextList == null )
				TextList = new List<LocalisedText>();

			buildDictionary();
		}

		private void buildDictionary( ) {
			TextDict = new Dictionary<string, LocalisedText>();
			foreach ( LocalisedText t in TextList ) {
				// Add throws on a duplicate Id, so every Id in TextList must be unique.
				TextDict.Add(t.Id, t);
			}
		}

		// lookup text by string
		public string GetText( string key ) {
			// A missing key logs a warning and returns a placeholder instead of throwing, so gaps
			// show on screen.
			if ( TextDict.ContainsKey(key) ) {
				return TextDict[key].Text;
			}
			else {
				Debug.LogWarning("Text ( " + key + " ) in language ( " + name + " ) not found.");
				return "*missing*";
			}
		}
	}
}
