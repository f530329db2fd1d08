/*
 * Holds the current platform as a database reference, set in the inspector or through SetPlatform,
 * and reports its KeyId to the platform conditions.
 */
using ZalveTec.Databases;
using ZalveTec.Systems;
using UnityEngine;


namespace ZalveTec.Platforms {
	[DisallowMultipleComponent]
	[RequireComponent(typeof(SystemManager))]
	public class PlatformSystem : CBSystem {
		[SerializeField]
		[CBDatabaseRefType(typeof(PlatformsDatabase))]
		private CBDatabaseRef currentPlatform;

		public void SetPlatform( CBDatabaseRef platformRef ) {
			currentPlatform = platformRef;
		}

		public string GetPlatformID( ) {
			return currentPlatform.KeyId;
		}
	}
}
