/*
 * Declares the editor database of Timber profiles and a reorderable list type for choosing several
 * of them in the inspector. Each TimberProfilesDatabaseEntry holds references into other databases
 * rather than values: a starting location, a default picture and one TextDatabase key per
 * displayed text field, plus a starting score. The getters only hand these references back, so
 * callers must resolve them into text or sprites.
 */
using System.Collections.Generic;
using ZalveTec.Databases;
using UnityEngine;
using ZalveTec.Localisation;
using ZalveTec.Utils;

namespace ZalveTec.Larry {
	#region Database Attributes
	// The class body is empty, so all behaviour comes from
	// CBDatabase<TimberProfilesDatabaseEntry>; the attributes only place the asset and its editor
	// menu entry.
	[CBDatabasePath("Timber", "TimberProfilesDatabase")]
	[CBDatabaseMenuEntry("Timber/TimberProfiles")]
	#endregion
	public class TimberProfilesDatabase : CBDatabase<TimberProfilesDatabaseEntry> {}
	#region Entry Serializalble
	public class TimberProfilesDatabaseEntry : DatabaseEntry {
		#region Serialized Inspector Variables
		[SerializeField][CBDatabaseRefType(typeof(UnterLocationsDatabase))] private CBDatabaseRef initialLocationRef;
		[SerializeField] [CBDatabaseRefType(typeof(TimberProfilePicsDatabase))] private CBDatabaseRef defaultProfilePicture;
		[SerializeField] [CBDatabaseRefType(typeof(TextDatabase))] private CBDatabaseRef realName;
		[SerializeField] [CBDatabaseRefType(typeof(TextDatabase))] private CBDatabaseRef userName;
		[SerializeField] [CBDatabaseRefType(typeof(TextDatabase))] private CBDatabaseRef job;
		/// <summary>
		/// Age is a text key like the other fields, so it is shown as text and cannot be compared
		/// as a number.
		/// </summary>
		[SerializeField] [CBDatabaseRefType(typeof(TextDatabase))] private CBDatabaseRef age;
		[SerializeField] [CBDatabaseRefType(typeof(TextDatabase))] private CBDatabaseRef sexualOrientation;
		[SerializeField] [CBDatabaseRefType(typeof(TextDatabase))] private CBDatabaseRef favouritePosition;
		[SerializeField] [CBDatabaseRefType(typeof(TextDatabase))] private CBDatabaseRef gender;
		[SerializeField] [CBDatabaseRefType(typeof(TextDatabase))] private CBDatabaseRef tagline;
		/// <summary>
		/// A plain int with no range check here, so zero or negative values are accepted.
		/// </summary>
		[SerializeField] private int initialScore;
		#endregion
		#region Class Implementation
		public CBDatabaseRef InitialLocationRef{ get {return initialLocationRef;} }
		public CBDatabaseRef DefaultProfilePicture{ get {return defaultProfilePicture;} }
		public CBDatabaseRef RealName{ get {return realName;} }
		public CBDatabaseRef UserName{ get {return userName;} }
		public CBDatabaseRef Job{ get {return job;} }
		public CBDatabaseRef Age{ get {return age;} }
		public CBDatabaseRef SexualOrientation{ get {return sexualOrientation;} }
		public CBDatabaseRef FavouritePosition{ get {return favouritePosition;} }
		public CBDatabaseRef Gender{ get {return gender;} }
		public CBDatabaseRef Tagline{ get {return tagline;} }
		public int InitialScore { get {return initialScore;} }
		#endregion
	}
	#endregion
	#region SOL Serializable
	[System.Serializable]
	public class TimberProfilesList : ReorderableList<TimberProfilesListEntry> {}
	#endregion
	#region List Entry Class
	[System.Serializable]
	public class TimberProfilesListEntry {
		#region Serialized Inspector Variables
		/// <summary>
		/// No SerializeField is needed because Unity serializes public fields of a
		/// System.Serializable class.
		/// </summary>
		[CBDatabaseRefType(typeof(TimberProfilesDatabase))] public CBDatabaseRef Item;
		#endregion
	}
	#endregion
}
