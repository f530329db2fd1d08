/*
 * Maps colliding GameObjects to actions for a trigger volume. Start sorts the inspector list into
 * two dictionaries, one for entering and one for leaving, keyed by the exact GameObject. The
 * trigger callbacks look up the collider's own GameObject and hand any match to the ActionSystem.
 * They then raise the public enter or exit event for every collider, mapped or not.
 */
using System;
using System.Collections.Generic;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Actions
{
	[Serializable]
    public class ActionAreaAction
    {
        /// <summary>
        /// Matched by reference against the collider's own GameObject, so a child collider of this
        /// object does not count.
        /// </summary>
        public GameObject TriggeringObject;
        /// <summary>
        /// Only ENTER goes to the enter table; every other value is filed as a leave action.
        /// </summary>
        public ActionAreaType Type;
        public CBBaseAction Action; 
    }

	public class ActionArea : MonoBehaviour
    {
		public ActionAreaAction[] actions;

		private Dictionary<GameObject, CBBaseAction> EnterActions;
		private Dictionary<GameObject, CBBaseAction> LeaveActions;

        public delegate void EnterAreaDelegate(Collider other);
        public delegate void ExitAreaDelegate(Collider other);

        public event EnterAreaDelegate OnEnterArea;
        public event ExitAreaDelegate OnExitArea;

		private void Start()
		{
			EnterActions = new Dictionary<GameObject, CBBaseAction>();
			LeaveActions = new Dictionary<GameObject, CBBaseAction>();
			
			// Each object may have at most one ENTER and one non-ENTER entry. A second entry of
			// the same kind throws here and stops the rest of the list from loading.
			foreach (ActionAreaAction action in actions)
			{
				if(action.Type == ActionAreaType.ENTER)
				{
					if (EnterActions.ContainsKey(action.TriggeringObject))
					{
						throw new InvalidOperationException("GameObject \"" + action.TriggeringObject.name + "\" already has an ENTER action associated to it in ActionArea \"" + gameObject.name + "\".");
					}
					else
					{
						EnterActions.Add(action.TriggeringObject, action.Action);
					}
				}
				else
				{
					if (LeaveActions.ContainsKey(action.TriggeringObject))
					{
						throw new InvalidOperationException("GameObject \"" + action.TriggeringObject.name + "\" already has an LEAVE action associated to it in ActionArea \"" + gameObject.name + "\".");
					}
					else
					{
						LeaveActions.Add(action.TriggeringObject, action.Action);
					}

				}
			}
		}

		void OnTriggerEnter(Collider other)
		{
			if(EnterActions.ContainsKey(other.gameObject))
			{
                // The action system starts it, unless it is already active.
                SystemManager.GetSystem<ActionSystem>().StartAction(EnterActions[other.gameObject]);
			}

            // Raised for every collider that enters, after any mapped action has been started.
            if (OnEnterArea != null)
            {
                OnEnterArea(other);
            }
		}

		void OnTriggerExit(Collider other)
		{
			if(LeaveActions.ContainsKey(other.gameObject))
			{
                SystemManager.GetSystem<ActionSystem>().StartAction(LeaveActions[other.gameObject]);
			}

            // Raised for every collider that exits, whether or not a leave action was found.
            if (OnExitArea != null)
            {
                OnExitArea(other);
            }
		}
	}
}
