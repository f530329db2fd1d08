using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZalveTec.RayInputModule
{
	/// <summary>
	/// Casts the ray of RayInputModule's pointer data against the physics colliders; other pointers
	/// hit nothing here.
	/// </summary>
	public class RayInputRaycaster : BaseRaycaster
	{
		public override Camera eventCamera {
			get { return null; }
		}

		public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
			RayEventData rayEventData = eventData as RayEventData;
			if (rayEventData == null) {
				return;
			}
			// RaycastAll gives the hits nearest first.
			foreach (RaycastHit hit in Physics.RaycastAll(rayEventData.ray)) {
				resultAppendList.Add(new RaycastResult {
					gameObject = hit.collider.gameObject,
					module = this,
					distance = hit.distance,
					worldPosition = hit.point,
					worldNormal = hit.normal,
					index = resultAppendList.Count
				});
			}
		}
	}
}
