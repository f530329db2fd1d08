/*
 * Component that offers its anchor Transform as the RayInputModule ray source, optionally on
 * enable. It withdraws that source on disable when configured to, and always on destroy. Clearing
 * happens only while the module still points at this anchor, so one anchor never clears another's
 * ray.
 */
using UnityEngine;

namespace ZalveTec.RayInputModule {
	public class RayInputRaycastAnchor : MonoBehaviour {
		[Header("References")]
		[SerializeField] 
		private Transform raycastAnchor;

		[Header("Config")]
		[SerializeField] 
		private bool setOnEnable;

		[SerializeField] 
		private bool clearOnDisable;

		private void OnEnable()
		{
			if (setOnEnable) {
				SetLocalRayTransform();
			}
		}

		private void OnDisable()
		{
			if (clearOnDisable) {
				ClearLocalRayTransform();
			}
		}

		private void OnDestroy()
		{
			ClearLocalRayTransform();
		}

		public void SetLocalRayTransform()
		{
			SetRayTransform(raycastAnchor);
		}

		public void ClearLocalRayTransform()
		{
			if (RayInputModule.RayTransform == raycastAnchor) {
				ClearRayTransform();
			}
		}

		public static void SetRayTransform(Transform raycastAnchor)
		{
			RayInputModule.RayTransform = raycastAnchor;
		}

		public static void ClearRayTransform()
		{
			RayInputModule.RayTransform = null;
		}
	}
}
