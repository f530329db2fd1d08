/*
 * Passes a select event on to the parent of the selected object, whose nearest select handler then
 * receives it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZalveTec.InputModule
{

    public class SelectEventRedirect:MonoBehaviour,ISelectHandler
    {
        public void OnSelect(BaseEventData eventData)
        {
            ExecuteEvents.ExecuteHierarchy ( eventData.selectedObject.transform.parent.gameObject, eventData, ExecuteEvents.selectHandler );
        }
    }
}
