/*
 * Base component that looks up its SkeletonUtilityBone and the nearest SkeletonUtility when
 * enabled, and stays registered with that utility until disabled.
 */
using UnityEngine;

namespace Spine.Unity {
	/// <summary>
	/// ExecuteInEditMode makes registration happen in the editor as well.
	/// </summary>
	[RequireComponent(typeof(SkeletonUtilityBone))]
	[ExecuteInEditMode]
	public abstract class SkeletonUtilityConstraint : MonoBehaviour {
	
		protected SkeletonUtilityBone utilBone;
		protected SkeletonUtility skeletonUtility;
		public abstract void DoUpdate ();

		protected virtual void OnEnable () {
			utilBone = GetComponent<SkeletonUtilityBone>();
			// The parent search includes this GameObject itself.
			skeletonUtility = transform.GetComponentInParent<SkeletonUtility>();
			skeletonUtility.RegisterConstraint(this);
		}

		protected virtual void OnDisable () {
			skeletonUtility.UnregisterConstraint(this);
		}

	}
}
