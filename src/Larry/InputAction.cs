/*
 * Serializable pairing of a hotspot component with an action, set through the constructor or the
 * inspector.
 */
using System;
using UnityEngine;
using InControl;
using ZalveTec.AI;
using ZalveTec.Cameras;
using ZalveTec.Actions;

namespace ZalveTec.Larry
{
	[Serializable]
	public class InputAction
	{
		public HotspotComponent Hotspot;
		public CBBaseAction Action;

		public InputAction( HotspotComponent hotspot, CBBaseAction action )
		{
			Hotspot = hotspot;
			Action = action;
		}
	}
}
