/*
 * A condition that holds when the current platform's ID equals the platform chosen in the
 * inspector. The PlatformSystem is fetched from SystemManager on first use and cached in a static
 * field shared by every instance.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using UnityEngine;


namespace ZalveTec.Platforms {
	[CBConditionName("Platform/Platform")]
	public class PlatformIDCondition : CBCondition, CBComponent<PlatformSystem> {
		[SerializeField]
		[CBDatabaseRefType(typeof(PlatformsDatabase))]
		private CBDatabaseRef platformRef;

		private static PlatformSystem platformSystem;

		public void RegisterSystem( PlatformSystem System ) {
			platformSystem = System;
		}

		public override bool GetValue() {
			if ( platformSystem == null ) {
				RegisterSystem(SystemManager.GetSystem<PlatformSystem>());
			}

			return platformRef.KeyId == platformSystem.GetPlatformID();
		}
	}
}
