/*
 * Condition that holds when the picture currently set for the chosen profile is the chosen picture
 * entry. It compares the ID returned by the Timber system with the picture reference's KeyId, and
 * unlike the sibling conditions it has no isTrue inversion. The system is cached in a static field
 * and looked up on first use.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Larry {
	#region Condition Attribute
	[CBConditionName("Larry/Timber/Timber Profile Pic")]
	#endregion
	public class TimberProfilePicCondition : CBCondition, CBComponent<TimberSystem> {
		#region Serialized Inspector Variables
		[SerializeField] [CBDatabaseRefType(typeof(TimberProfilesDatabase))] CBDatabaseRef timberProfile;
		[SerializeField] [CBDatabaseRefType(typeof(TimberProfilePicsDatabase))] CBDatabaseRef timberProfilePic;
		#endregion
		#region Private Class Variables
		private static TimberSystem timberSystem;
		#endregion
		#region System Registration
		public void RegisterSystem(TimberSystem timberSystem) {
			TimberProfilePicCondition.timberSystem = timberSystem;
		}
		#endregion
		#region Class Implementation
		public override bool GetValue() {
			if(timberSystem == null) RegisterSystem(SystemManager.GetSystem<TimberSystem>());
			return timberSystem.GetTimberProfilePictureID(timberProfile) == timberProfilePic.KeyId;
		}
		#endregion
	}
}
