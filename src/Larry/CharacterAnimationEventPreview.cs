/*
 * Turns off character lip sync and idles when the object wakes. In the editor, it resolves the
 * chosen outfit reference into an outfit that stays serialized but hidden from the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ZalveTec.Larry
{
	using ZalveTec.AI;
	using ZalveTec.Databases;
	using ZalveTec.Localisation;

	public class CharacterAnimationEventPreview : MonoBehaviour
	{
		public class SearchableListParameter
		{
			public string searchString = string.Empty;
			public Vector2 scrollPosition = Vector2.zero;
		}

		[Header("References")]

		[SerializeField]
		private CharacterComponent characterPrefab;

		[Header("Config")]

		[SerializeField]
		[CBDatabaseRefType(typeof(CharacterOutfitDatabase))]
		private CBDatabaseRef outfitReference;
		[HideInInspector]
		[SerializeField]
		private CharacterOutfit outfit;

		private CharacterComponent character;

		private void Awake()
		{
			// These switches are set on the controller type rather than on one instance, and
			// nothing in this class turns them back on.
			CharacterAnimationController.LipSyncActive = false;
			CharacterAnimationController.IdlesActive = false;
		}

		private void OnValidate()
		{
			// The outfit is cleared first, so a reference that no longer resolves leaves no outfit
			// behind from an earlier selection.
			outfit = null;
			CharacterOutfitDatabase outfitDB = CBDatabaseManager.GetDatabase<CharacterOutfitDatabase>();
			CharacterOutfitDatabaseEntry characterOutfitEntry = outfitDB.GetEntry(outfitReference);
			if (characterOutfitEntry != null)
			{
				outfit = characterOutfitEntry.GetOutfit();
			}
		}
	}
}
