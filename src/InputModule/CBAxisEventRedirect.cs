/*
 * Passes axis input on to the parent of the currently selected object, whose own or nearest
 * ancestor handler then receives it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZalveTec.InputModule
{
    public class CBAxisEventRedirect:MonoBehaviour,ICBAxisInputHandler
    {
        public void OnAxisInput ( AxisInputEventData eventData )
        {
            ExecuteEvents.ExecuteHierarchy ( eventData.selectedObject.transform.parent.gameObject, eventData, CBEventHandler.axisInputHandler );
        }
    }
}
