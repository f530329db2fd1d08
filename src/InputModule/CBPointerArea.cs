/*
 * Forwards pointer enter and exit on this object as area enter and exit events to the nearest
 * handler on itself or its ancestors.
 */
using UnityEngine;
using UnityEngine.EventSystems;
namespace ZalveTec.InputModule
{
	public class CBPointerArea : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        bool ignoreMousePosition;

        public void OnPointerEnter(PointerEventData eventData)
        {
			// Unless the flag skips the check, the event is passed on only while the mouse lies
			// between 0 and the current screen resolution on both axes, so a pointer outside that
			// range raises no area event.
			if (
		        ignoreMousePosition ||
				( 
					UnityEngine.Input.mousePosition.x >= 0f && UnityEngine.Input.mousePosition.x <= Screen.currentResolution.width && 
					UnityEngine.Input.mousePosition.y >= 0f && UnityEngine.Input.mousePosition.y <= Screen.currentResolution.height
				)
            ) {
                ExecuteEvents.ExecuteHierarchy ( gameObject, eventData, CBEventHandler.areaEnterHandler );
            }
        }

		public void OnPointerExit(PointerEventData eventData)
		{
			if (
				ignoreMousePosition ||
				(
					UnityEngine.Input.mousePosition.x >= 0f && UnityEngine.Input.mousePosition.x <= Screen.currentResolution.width &&
					UnityEngine.Input.mousePosition.y >= 0f && UnityEngine.Input.mousePosition.y <= Screen.currentResolution.height
				)
			) {
				ExecuteEvents.ExecuteHierarchy ( gameObject, eventData, CBEventHandler.areaExitHandler );
			}
        }
    }
}
