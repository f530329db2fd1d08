using UnityEngine;
using UnityEngine.EventSystems;

namespace ZalveTec.RayInputModule
{
	/// <summary>
	/// Pointer data of the ray pointer: the ray that RayInputModule casts this frame.
	/// </summary>
	public class RayEventData : PointerEventData
	{
		public Ray ray;

		public RayEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}
	}
}
