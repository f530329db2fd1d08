/*
 * Standard input module that, after its usual processing, runs each registered extra handler
 * against one target: the object under the left mouse pointer, or the current selection when
 * nothing is hovered. Handlers join through AddInputEvent, which ignores duplicates, and leave
 * through RemoveInputEvent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZalveTec.InputModule
{
	public class CBStandaloneInputModule :StandaloneInputModule, ICBInputModule
	{
		List<ICBInputModuleEventHandler> eventHandler;

		GameObject pointerGameObject
		{
			get
			{
                PointerEventData pointerEvent = GetLastPointerEventData( kMouseLeftId );
                // When there is no left-mouse pointer data, this gives null, so Process falls back
                // to the selection.
                return pointerEvent == null ? null : pointerEvent.pointerCurrentRaycast.gameObject;
            }
		}

		public override void Process()
		{
			base.Process();

			if ( eventHandler == null ) {
				eventHandler = new List<ICBInputModuleEventHandler>();
			}
			
			GameObject targetGameObject = pointerGameObject;
            if ( targetGameObject == null ) {
                targetGameObject = eventSystem.currentSelectedGameObject;
            }

            // With no target, no handler runs. Execute's return value is ignored, so one handler
            // using an event does not stop the rest.
            if (targetGameObject != null)
			{
				foreach ( ICBInputModuleEventHandler currentEventHandler in eventHandler ) {
					currentEventHandler.Execute ( eventSystem, targetGameObject );
				}
			}
		}

		public void AddInputEvent(ICBInputModuleEventHandler eventHandler )
		{
			if ( this.eventHandler == null ) {
				this.eventHandler = new List<ICBInputModuleEventHandler>();
			}
			
			if ( !this.eventHandler.Contains(eventHandler) ) {
				this.eventHandler.Add(eventHandler);
			}
		}

		public void RemoveInputEvent(ICBInputModuleEventHandler eventHandler )
		{
			if ( this.eventHandler == null ) {
				this.eventHandler = new List<ICBInputModuleEventHandler>();
			}
			this.eventHandler.Remove( eventHandler );
		}
	}
}
