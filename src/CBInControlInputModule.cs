/*
 * Runs InControl's UI input handling only while no cutscene is running and the active device's
 * class is one of the configured `inputDevices`. It then passes the event target to every
 * registered extra handler. The target is the object hit by the last left-mouse raycast, or the
 * event system's selected object when there is none. The action system sits in a static field
 * shared by all instances and is looked up in Awake only if it is still unset. Handlers join and
 * leave through AddInputEvent and RemoveInputEvent, and whichever of those or Process runs first
 * creates the list.
 */
using System.Collections.Generic;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

using ZalveTec.Actions;
using ZalveTec.InputModule;
using ZalveTec.Systems;

namespace ZalveTec  {
	namespace InControl  {

		public class CBInControlInputModule: InControlInputModule, ICBInputModule , CBComponent<ActionSystem>{

			[Header("Config")]

			[SerializeField]
			List<InputDeviceClass> inputDevices;
			
			/// <summary>
			/// Static, so one registration covers every instance, and later Awake calls skip the
			/// SystemManager lookup.
			/// </summary>
			static ActionSystem actionSystem;

			List<ICBInputModuleEventHandler> eventHandler;

			public CBInControlInputModule() {
			}
			public void RegisterSystem (ActionSystem System)
			{
				actionSystem = System;
			}			

			GameObject eventGameObject {
				get {
                    // The object under the left mouse pointer's last raycast wins over the
                    // selected object.
                    PointerEventData eventData = GetLastPointerEventData(kMouseLeftId);
                    if (eventData != null && eventData.pointerCurrentRaycast.gameObject != null) {
                        return eventData.pointerCurrentRaycast.gameObject;
					}
                    return eventSystem.currentSelectedGameObject;
				}
			}

			protected override void Awake()
			{
				if(actionSystem == null)
					RegisterSystem(SystemManager.GetSystem<ActionSystem>());

				
			}
			
			public override void Process() {

				// A cutscene blocks everything, both base navigation and the extra handlers.
				if(actionSystem.IsCutsceneRunning())
					return;

				var inputDevice = CBInputDeviceManager.ActiveInputDevice;
				// A missing device, or one whose class is not listed, skips the frame entirely.
				if (inputDevice == null || !inputDevices.Contains(inputDevice.DeviceClass))
					return;

				base.Process ();

				if(eventHandler == null)					
					eventHandler = new List<ICBInputModuleEventHandler>();

				var gameObject = eventGameObject;

				// With no target, no handler runs; otherwise each handler runs in registration
				// order and its return value is ignored.
				if(gameObject != null) {						
					foreach(var event_ in eventHandler)
						event_.Execute(eventSystem, gameObject);
				}
								
					
			}

			public void AddInputEvent(ICBInputModuleEventHandler eventHandler)
			{
				if(this.eventHandler == null)
					this.eventHandler = new List<ICBInputModuleEventHandler>();

				// Duplicates are skipped, so a handler registered twice runs once and needs one
				// removal.
				if(!this.eventHandler.Contains(eventHandler))
					this.eventHandler.Add(eventHandler);
			}

			public void RemoveInputEvent(ICBInputModuleEventHandler eventHandler)
			{
				if(this.eventHandler == null)
					this.eventHandler = new List<ICBInputModuleEventHandler>();

				this.eventHandler.Remove(eventHandler);
			}
			
		}

	} // namespace InControl

} // namespace ZalveTec 
