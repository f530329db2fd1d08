/*
 * Passes a cancel event on to the parent of the selected object, whose nearest cancel handler then
 * receives it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZalveTec.InputModule
{
    public class CancelEventRedirect:MonoBehaviour,ICancelHandler
    {
        public void OnCancel(BaseEventData eventData)
        {
            ExecuteEvents.ExecuteHierarchy ( eventData.selectedObject.transform.parent.gameObject, eventData, ExecuteEvents.cancelHandler );
        }
    }
}
