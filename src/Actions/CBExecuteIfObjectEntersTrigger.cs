/*
 * Starts Action when OtherObject sends whichever trigger message is selected: 3D or 2D, enter or
 * exit. The match is on exact GameObject identity.
 */
using UnityEngine;
using ZalveTec.Systems;

namespace ZalveTec.Actions
{
	/// <summary>
	/// Execute the CBActions that are assigned in the public fields in the Unity Editor
	/// </summary>
	public class CBExecuteIfObjectEntersTrigger : MonoBehaviour
	{
		public CBBaseAction Action;

		public TriggerMessage Message;

		public GameObject OtherObject;

		private void Execute()
		{
			// An action that is already running is not restarted, so repeated triggers while it
			// runs are ignored.
			if (!Action.IsActive())
			{
				SystemManager.GetSystem<ActionSystem>().StartAction(Action);
			}
		}

		private void OnTriggerEnter(Collider other)
		{
			if (Message == TriggerMessage.OnTriggerEnter && other.gameObject == OtherObject)
			{
				Execute();
			}
		}

		private void OnTriggerEnter2D(Collider2D other)
		{
			if (Message == TriggerMessage.OnTriggerEnter2D && other.gameObject == OtherObject)
			{
				Execute();
			}
		}

		private void OnTriggerExit(Collider other)
		{
			if (Message == TriggerMessage.OnTriggerExit && other.gameObject == OtherObject)
			{
				Execute();
			}
		}

		private void OnTriggerExit2D(Collider2D other)
		{
			if (Message == TriggerMessage.OnTriggerExit2D && other.gameObject == OtherObject)
			{
				Execute();
			}
		}

		/// <summary>
		/// Unity serializes enum fields by value, so reordering these members changes what existing
		/// components have selected.
		/// </summary>
		public enum TriggerMessage
		{
			OnTriggerEnter2D,
			OnTriggerEnter,
			OnTriggerExit,
			OnTriggerExit2D
		}
	}
}
