/*
 * Clears the EventSystem selection when the pointer leaves this object, but only if this object is
 * the one selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZalveTec.InputModule
{
    public class CBPointerExitDeselectEventHandler:MonoBehaviour,IPointerExitHandler
	{
        public void OnPointerExit(PointerEventData eventData)
        {
            if (EventSystem.current.currentSelectedGameObject == gameObject)
            {
                EventSystem.current.SetSelectedGameObject(null);
            }
        }
    }
}
