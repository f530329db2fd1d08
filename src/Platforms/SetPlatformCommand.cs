/*
 * A statement that sets the current platform to the reference chosen in the inspector. The
 * PlatformSystem is looked up on first execution and cached statically for all instances. Skipping
 * performs the same change, so skipped sequences still end on the intended platform.
 */
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using UnityEngine;


namespace ZalveTec.Platforms {
	[CBStatementMenuEntry("Global/Platform/Set Platform")]
	public class SetPlatformCommand : CBCommand, CBComponent<PlatformSystem> {
		[SerializeField]
		[CBDatabaseRefType(typeof(PlatformsDatabase))]
		private CBDatabaseRef platformRef;

		private static PlatformSystem platformSystem;

		public void RegisterSystem( PlatformSystem System ) {
			platformSystem = System;
		}

		public override void ResolveReferences( IExposedPropertyTable resolver ) { }

		public override void StartExecution() {
			if ( platformSystem == null ) {
				RegisterSystem(SystemManager.GetSystem<PlatformSystem>());
			}

			platformSystem.SetPlatform(platformRef);
		}

		public override void SkipExecution() {
			StartExecution();
		}
	}
}
