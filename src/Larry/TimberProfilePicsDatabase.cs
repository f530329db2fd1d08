/*
 * Database of pictures a Timber profile can use; each entry bundles three sprites, a full picture,
 * a thumbnail and a marker, exposed through plain getters.
 */
using UnityEngine;
using ZalveTec.Databases;

namespace ZalveTec.Larry {
	#region Database Attributes
	[CBDatabasePath("Timber", "TimberProfilePicsDatabase")]
	[CBDatabaseMenuEntry("Timber/TimberProfilePics")]
	#endregion
	public class TimberProfilePicsDatabase : CBDatabase<TimberProfilePicsDatabaseEntry> {}
	#region Entry Serializalble
	public class TimberProfilePicsDatabaseEntry : DatabaseEntry {
		#region Serialized Inspector Variables
		[SerializeField] private Sprite picture;
		[SerializeField] private Sprite pictureThumbnail;
		/// <summary>
		/// Getters return these as-is, so an unassigned sprite reaches callers as null.
		/// </summary>
		[SerializeField] private Sprite unterMarker;
		#endregion
		#region Class Implementation
		public Sprite GetPicture() {
			return picture;
		}

		public Sprite GetPictureThumbnail() {
			return pictureThumbnail;
		}

		public Sprite GetUnterMarker() {
			return unterMarker;
		}
		#endregion
	}
	#endregion
}
