/*
 * Sends the camera offset to every registered parallax component, but only on frames where the
 * offset differs from the previous frame.
 */
using System.Collections.Generic;
using UnityEngine;

using ZalveTec.Systems;

namespace ZalveTec.Larry
{
	public class ParallaxSystem : CBSystem
	{
		#region Inspector data
		
		[Header("System dependencies")]
		[SerializeField]
		private LarryCameraSystem cameraSystem;

		[Header("RunTime Data")]
		[SerializeField]
		[ReadOnly]
		private List<ParallaxComponent> parallaxComponent;
		[SerializeField]
		[ReadOnly]
		private Vector2 previousCameraOffset = Vector2.zero;

		#endregion

		// LateUpdate is called every frame, if the Behaviour is enabled.
		void LateUpdate() {

			var cameraOffset = getCameraOffset();
			if (cameraOffset != previousCameraOffset) {

				var size = parallaxComponent.Count;
				for (int i = 0; i < size; i++) {
					parallaxComponent[i].UpdateParallax(cameraOffset);
				}
			}

			previousCameraOffset = cameraOffset;
		}

		public void AddComponent(ParallaxComponent component) {
			// The Contains check keeps a component from being listed, and so updated, twice after
			// repeated enables.
			if (!parallaxComponent.Contains(component)) {
				parallaxComponent.Add(component);
			}
		}

		public void RemoveComponent(ParallaxComponent component) {
			parallaxComponent.Remove(component);
		}

		private Vector2 getCameraOffset() {
			if (cameraSystem != null) {
				var cameraComponent = cameraSystem.GetComponent();
				Bounds bounds;
				if (cameraComponent != null && cameraComponent.GetCameraBounds(out bounds)) {
					// The offset is the centre of the camera bounds, keeping only x and y; without
					// a camera system, component or bounds it falls back to zero.
					return bounds.center;
				}
			}
			return Vector2.zero;
		}

	}
}
