/*
 * Holds the Pi state that commands, conditions and views share. The enabled flag is kept in the
 * savegame entry, while visibility lives only in memory and starts as Hide. Emotion is not stored;
 * it is only forwarded to listeners. The enabled and visibility setters store the value before
 * raising their event.
 */
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Larry
{
	[DisallowMultipleComponent]
	[RequireComponent(typeof(SystemManager))]
	public class PiSystem : CBSystem
	{
		public delegate void PiEnabledStateChangedDelegate(EnableStateEnum state);
		public event PiEnabledStateChangedDelegate PiEnabledStateChangedEvent;

		public delegate void PiVisibilityStateChangedDelegate(VisibilityStateEnum state);
		public event PiVisibilityStateChangedDelegate PiVisibilityStateChangedEvent;

		public delegate void PiEmotionChangedDelegate(PiAnimator.PiEmotionsEnum emotion);
		public event PiEmotionChangedDelegate PiEmotionChangedEvent;

		[Header("Savegame Entries")]
		[SerializeField] private PiSystemSavegameEntry systemData;

		private VisibilityStateEnum piVisibilityState = VisibilityStateEnum.Hide;

		/// <summary>
		/// The savegame entry's listeners are tied to this component being enabled, and they are
		/// deregistered again when it is disabled or destroyed.
		/// </summary>
		private void OnEnable()
		{
			systemData.RegisterListeners();
		}

		private void OnDisable()
		{
			systemData.DeregisterListeners();
		}

		private void OnDestroy()
		{
			systemData.DeregisterListeners();
		}

		public void SetPiEnabledState(EnableStateEnum state)
		{
			// The entry is updated before the event fires, so a listener that calls
			// GetEnabledState reads the new value. The event fires even when the state has not
			// changed.
			systemData.SetPiEnabledState(state);
			throwPiEnabledStateChangedEvent(state);
		}

		public EnableStateEnum GetEnabledState()
		{
			return systemData.GetPiEnabledState();
		}

		/// <summary>
		/// Stores the state before raising the event, so listeners that read it see the new value.
		/// </summary>
		public void SetPiVisibilityState(VisibilityStateEnum state)
		{
			piVisibilityState = state;
			throwPiVisibilityStateChangedEvent(state);
		}

		public VisibilityStateEnum GetPiVisibilityState()
		{
			return piVisibilityState;
		}

		public void SetPiEmotionState(PiAnimator.PiEmotionsEnum emotion)
		{
			// Without subscribers the emotion is simply dropped.
			if(PiEmotionChangedEvent != null)
			{
				PiEmotionChangedEvent(emotion);
			}
		}

		private void throwPiEnabledStateChangedEvent(EnableStateEnum state)
		{
			if(PiEnabledStateChangedEvent != null)
			{
				PiEnabledStateChangedEvent(state);
			}
		}

		private void throwPiVisibilityStateChangedEvent(VisibilityStateEnum state)
		{
			if(PiVisibilityStateChangedEvent != null)
			{
				PiVisibilityStateChangedEvent(state);
			}
		}
	}
}
