/*
 * Starts the assigned action whenever the sibling Button is clicked. The ActionSystem is kept in a
 * static field shared by all instances and is fetched once, in the first Awake that finds it
 * unset.
 */
using ZalveTec.Systems;
using UnityEngine;
using UnityEngine.UI;

namespace ZalveTec.Actions
{
    /// <summary>
    /// Execute the CBActions that are assigned in the public field in the Unity Editor
    /// </summary>
	[RequireComponent(typeof(Button))]
	public class CBButtonActionExecuter : MonoBehaviour, CBComponent<ActionSystem>
    {
		[SerializeField]
		public CBBaseAction action;

		private static ActionSystem actionSystem;

		public void RegisterSystem(ActionSystem System)
		{
			actionSystem = System;
		}

		private void Awake()
        {
			if( actionSystem == null)
			{
				RegisterSystem(SystemManager.GetSystem<ActionSystem>());

			}
        }

		/// <summary>
		/// Listener add and remove are paired across enable and disable, so a disabled component
		/// never fires and re-enabling does not add a second listener.
		/// </summary>
		private void OnEnable()
		{
			Button btn = this.gameObject.GetComponent<Button>();
			if (btn != null)
			{
				btn.onClick.AddListener(onClick);
			}
		}

		private void OnDisable()
		{
			Button btn = this.gameObject.GetComponent<Button>();
			if (btn != null)
			{
				btn.onClick.RemoveListener(onClick);
			}
		}

		private void onClick()
		{
			actionSystem.StartAction(action);
		}
	}
}
