/*
 * Converts a screen position into a transform's local 2D coordinates under a UI canvas, and
 * returns the position unchanged when no canvas is given.
 */
using UnityEngine;

namespace ZalveTec.UI
{
	public static class CBUIUtilities
	{
		public static Vector2 ScreenToLocal(Transform transform, Vector2 screenPos, Canvas canvas)
		{
			if (canvas == null)
			{
				return screenPos;
			}

			Vector3 localPos = Vector3.zero;
			// In overlay mode canvas space matches screen pixels, so the point converts directly.
			if (canvas.renderMode == RenderMode.ScreenSpaceOverlay)
			{
				localPos = transform.InverseTransformPoint(screenPos);
			}
			else if (canvas.worldCamera != null)
			{
				// For camera-based canvases, the camera ray through the point is intersected with
				// the transform's plane, and the hit point is converted to local space. Without a
				// camera the result stays (0, 0).
				Ray ray = canvas.worldCamera.ScreenPointToRay(screenPos);
				
				float distance;
				Plane p = new Plane(transform.forward, transform.position);
				p.Raycast(ray, out distance);
				localPos = transform.InverseTransformPoint(ray.GetPoint(distance));
			}
			// The local z component is dropped.
			return new Vector2(localPos.x, localPos.y);
		}
	}
}
