/*
 * A boolean expression element that is true when the platform system's current ID equals the
 * chosen platform's KeyId. It caches the PlatformSystem in a static field on first evaluation. Its
 * node output hands the element itself to connected nodes.
 */
using ZalveTec.Databases;
using ZalveTec.Expressions;
using ZalveTec.Nodes;
using ZalveTec.Systems;
using UnityEngine;


namespace ZalveTec.Platforms {
	[CBExpressionMenuEntry("Platform/PlatformID")]
	public class PlatformIDElement : CBBoolElement, CBComponent<PlatformSystem> {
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

			return platformSystem.GetPlatformID() == platformRef.KeyId;
		}

		[CBNodeOutput]
		public CBBoolElement Output( ) {
			return this;
		}
	}
}
