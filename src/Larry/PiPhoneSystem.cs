/*
 * Broadcasts phone open and close as Show and Hide visibility events. It keeps no state of its
 * own, so a listener that subscribes later cannot ask for the current state.
 */
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Larry
{
	[DisallowMultipleComponent]
	[RequireComponent(typeof(SystemManager))]
	public class PiPhoneSystem : CBSystem
	{
		public delegate void PiPhoneStateDelegate(VisibilityStateEnum state);
		public event PiPhoneStateDelegate PiPhoneStateChangedEvent;

		[Header("System Dependencies")]
		[SerializeField] private PiSystem piSystem;

		public void OpenPhone()
		{
			throwPiPhoneStateChangedEvent(VisibilityStateEnum.Show);
		}

		public void ClosePhone()
		{
			throwPiPhoneStateChangedEvent(VisibilityStateEnum.Hide);
		}

		private void throwPiPhoneStateChangedEvent(VisibilityStateEnum visibilityState)
		{
			// The check skips the call when no handlers are subscribed.
			if(PiPhoneStateChangedEvent != null)
			{
				PiPhoneStateChangedEvent(visibilityState);
			}
		}
	}
}
