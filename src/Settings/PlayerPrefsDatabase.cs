/*
 * Declares the database asset of player preference entries. Each entry holds a Variant whose type
 * and value seed PlayerPrefsSystem's in-memory table at startup.
 */
using UnityEngine;

using ZalveTec.Systems;
using ZalveTec.Databases;
using ZalveTec.Utils;

namespace ZalveTec.Settings
{
	[CBDatabasePath ("Settings", "PlayerPrefs", "PlayerPrefsDatabase")]
	[CBDatabaseMenuEntry ("Settings/PlayerPrefs")]
	public class PlayerPrefsDatabase : CBDatabase<PlayerPrefsDatabaseEntry>
	{
	}

	public class PlayerPrefsDatabaseEntry : DatabaseEntry
	{
		/// <summary>
		/// Its ValueType decides which PlayerPrefs getter is used when a stored value is loaded.
		/// </summary>
		[SerializeField] private Variant variantValue;

		public Variant GetVariantValue()
		{
			return variantValue;
		}
	}
}
