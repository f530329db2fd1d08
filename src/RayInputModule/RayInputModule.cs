/*
 * Event-system input module that drives UI hover and selection from a ray cast along a Transform's
 * forward axis. A static Instance finds or adds the module on the scene's EventSystem, and static
 * properties let other code set the ray transform and switch processing on or off. When enabled,
 * each Process call raycasts from the transform, sends update-selected to the current selection,
 * fires enter and exit events, and selects the nearest ISelectHandler under the ray.
 */
using System.Collections.Generic;
using ZalveTec.Utils;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZalveTec.RayInputModule {
	public class RayInputModule: BaseInputModule {
		private static RayInputModule instance;

		#region references

		[Header("References")]
		[SerializeField]
		private Transform rayTransform;

		#endregion

		#region public properties

		public static RayInputModule Instance {
			get {
				// Lazy lookup that uses the first EventSystem found and adds a RayInputModule to
				// it if none is present. With no EventSystem it logs a warning and returns null.
				if (instance == null) {
					EventSystem eventSystem = FindObjectOfType<EventSystem>();
					if (eventSystem != null) {
						GameObject gameObject = eventSystem.gameObject;
						instance = gameObject.GetComponent<RayInputModule>();
						if (instance == null) {
							instance = gameObject.AddComponent<RayInputModule>();
						}
					} else {
						Debug.LogWarning("No eventsystem found!");
					}
				}
				return instance;
			}
		}

		public static Transform RayTransform {
			get { return Instance.rayTransform; }
			set { Instance.rayTransform = value; }
		}

		public static EnableStateEnum isProcessEventEnabled {
			get { return Instance.eventProcessingEnabled; }
			set { Instance.eventProcessingEnabled = value; }
		}

		#endregion
		#region instance variables

		protected Dictionary<int, RayEventData> rayPointerData = new Dictionary <int, RayEventData>();

		#endregion
		#region runtime data

		[Header("Runtime Data")]
		[SerializeField][ReadOnly] 
		private EnableStateEnum eventProcessingEnabled;

		#endregion

		protected override void Awake()
		{
			// The first instance to wake becomes the singleton, and base.Awake runs only for later
			// instances.
			if (instance == null) {
				instance = this;
			} else {
				base.Awake();
			}
		}

		public override void Process()
		{
			if (eventProcessingEnabled == EnableStateEnum.Enable) {
				RayEventData rayPointerData = GetRayPointerData();
				GameObject currentObject = base.eventSystem.currentSelectedGameObject;
				GameObject currentOverObject = rayPointerData.pointerCurrentRaycast.gameObject;

				ExecuteEvents.Execute(currentObject, rayPointerData, ExecuteEvents.updateSelectedHandler);
				HandlePointerExitAndEnter(rayPointerData, currentOverObject);
				GameObject newSelectedObject = ExecuteEvents.GetEventHandler<ISelectHandler>(currentOverObject);
				// Clearing first makes the event system deselect the old object before the new one
				// is selected. With no selectable under the ray, the selection ends up null.
				if (newSelectedObject != base.eventSystem.currentSelectedGameObject) {
					base.eventSystem.SetSelectedGameObject(null, rayPointerData);
				}
				base.eventSystem.SetSelectedGameObject(newSelectedObject, rayPointerData);
			}
		}

		protected bool GetRayPointerData(int id, out RayEventData data, bool create)
		{
			bool retVal = rayPointerData.TryGetValue(id, out data);
			if (!retVal && create) {
				data = new RayEventData(base.eventSystem) {
					pointerId = id
				};
				rayPointerData.Add(id, data);
				// A newly created entry also returns true, so callers that ask for creation always
				// receive data.
				return true;
			}
			return retVal;
		}

		protected RayEventData GetRayPointerData()
		{
			RayEventData data = null;
			// Only id -1 is used here. Its data is reset on every call, and when no ray transform
			// is set the raycast is skipped, leaving the reset data.
			if (GetRayPointerData(-1, out data, true)) {
				data.Reset();

				if (rayTransform != null) {
					data.ray.origin = rayTransform.position;
					data.ray.direction = rayTransform.forward;
					data.button = PointerEventData.InputButton.Left;
					data.useDragThreshold = true;

					base.eventSystem.RaycastAll(data, m_RaycastResultCache);
					RaycastResult raycastResult = BaseInputModule.FindFirstRaycast(m_RaycastResultCache);
					data.pointerCurrentRaycast = raycastResult;
					// The shared result cache is emptied so the next raycast starts clean.
					m_RaycastResultCache.Clear();
				}
			}
			return data;
		}

		protected RayEventData GetLastRayPointerEventData(int id)
		{
			RayEventData data;
			if (GetRayPointerData(id, out data, false)) {
				return data;
			}
			return null;
		}
	}
}
