/*
 * A ScriptableObject asset that carries a DatabaseKey, hidden from the default Inspector.
 */
using UnityEngine;
namespace ZalveTec.Databases {

	public class DatabaseEntry : ScriptableObject {
		[HideInInspector]
		public DatabaseKey EntryKey;	
	}
}
