/*
 * Passes a submit event on to the parent of the selected object, whose nearest submit handler then
 * receives it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZalveTec.InputModule
{
    public class SubmitEventRedirect:MonoBehaviour,ISubmitHandler
    {
        public void OnSubmit(BaseEventData eventData)
        {
            ExecuteEvents.ExecuteHierarchy ( eventData.selectedObject.transform.parent.gameObject, eventData, ExecuteEvents.submitHandler );
        }
    }
}
