/*
 * Passes a move event on to the parent of the selected object, whose nearest move handler then
 * receives it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZalveTec.InputModule
{
    public class MoveEventRedirect:MonoBehaviour,IMoveHandler
    {
        public void OnMove(AxisEventData eventData)
        {
            ExecuteEvents.ExecuteHierarchy(eventData.selectedObject.transform.parent.gameObject, eventData, ExecuteEvents.moveHandler);
        }
    }
}
