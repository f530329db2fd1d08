/*
 * Shifts its object from its starting local position in proportion to the camera offset, scaled
 * per axis by speedX and speedY. Instances share one static ParallaxSystem, which calls
 * UpdateParallax; enabling, disabling or destroying resets the object to its start.
 */
using UnityEngine;

using ZalveTec.Systems;

namespace ZalveTec.Larry
{
	public class ParallaxComponent : MonoBehaviour, CBComponent<ParallaxSystem>
	{
		[Header("Config")]
		[SerializeField]
		[Range(-1.0f, 1.0f)]
		private float speedX;
		[SerializeField]
		[Range(-1.0f, 1.0f)]
		private float speedY;

		private Transform cachedTransform;
		private Vector3 initialPosition;

		private static ParallaxSystem parallaxSystem;

		public void RegisterSystem(ParallaxSystem System) {
			parallaxSystem = System;
		}

		void Awake()
		{
			if (parallaxSystem == null) {
				RegisterSystem(SystemManager.GetSystem<ParallaxSystem>());
			}

			cachedTransform = gameObject.GetComponent<Transform>();
			initialPosition = cachedTransform.localPosition;
		}

		void OnEnable()
		{
			cachedTransform.localPosition = initialPosition;
			parallaxSystem.AddComponent(this);
		}

		void OnDisable()
		{
			cachedTransform.localPosition = initialPosition;
			parallaxSystem.RemoveComponent(this);
		}

		void OnDestroy()
		{
			cachedTransform.localPosition = initialPosition;
			parallaxSystem.RemoveComponent(this);
		}

		public void UpdateParallax(Vector2 cameraOffset) {
			// With offset (10, 4), speedX 0.5 and speedY -0.25, the object sits 5 right and 1 down
			// from its start.
			cachedTransform.localPosition = initialPosition + Vector3.right * cameraOffset.x * speedX + Vector3.up * cameraOffset.y * speedY;
		}
	}
}
