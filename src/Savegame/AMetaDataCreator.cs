/*
 * A base component whose subclasses produce savegame metadata as a string.
 */
using UnityEngine;


namespace ZalveTec.Savegame {
	public abstract class AMetaDataCreator : MonoBehaviour {
		public abstract string CreateMetaData( );
	}
}
