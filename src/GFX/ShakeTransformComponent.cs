/*
 * Jitters the object's local x and y around where it stood when shaking began, using Perlin noise
 * each LateUpdate. StartShaking stores the settings and the position, LateUpdate applies the
 * offset while the flag is set, and StopShaking clears the flag and writes the stored world
 * position back.
 */
using ZalveTec.References;
using UnityEngine;

namespace ZalveTec.GFX
{
	public class ShakeTransformComponent :MonoBehaviour
	{
		float magnitude;
		float frequency;
		bool isShaking = false;

		Vector3 savedPosition;
		Vector3 savedLocalPosition;
		Transform cachedTransform;
		Transform CachedTransform  { get {
			if ( cachedTransform == null ) {
			  cachedTransform = gameObject.transform;
			}
			return cachedTransform;
	  }}
	            
		[ExposeMethod]
		public void StartShaking(float magnitude, float frequency)
		{
			this.magnitude = magnitude;
			this.frequency = frequency;
			savedPosition  = gameObject.transform.position;
			savedLocalPosition = gameObject.transform.localPosition;
			isShaking      = true;
		}	            
	            
		[ExposeMethod]
		public void StopShaking()
		{
			isShaking = false;
			gameObject.transform.position = savedPosition;
		}	            
	

		void LateUpdate()
		{
            if ( isShaking ) {
                var time = Time.time * frequency;
                var position = CachedTransform.localPosition;
                
                // Clamping the noise to 0..1 and subtracting 0.5 keeps each offset within half the
                // magnitude either way, so magnitude 2 and noise 0.75 give +0.5.
                position.x = savedLocalPosition.x + magnitude * ( Mathf.Clamp01( Mathf.PerlinNoise ( time, 0 ) ) - 0.5f );
                position.y = savedLocalPosition.y + magnitude * ( Mathf.Clamp01 ( Mathf.PerlinNoise ( 0, time ) ) - 0.5f );
                CachedTransform.localPosition = position;
            }
		}
	}
}
