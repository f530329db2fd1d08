/*
 * Declares the event-system callbacks for selecting and deselecting an inventory entry.
 */
using UnityEngine.EventSystems;

namespace ZalveTec.Larry
{
  public interface IInventoryEventHandler : IEventSystemHandler
  {
    void OnSelectInventoryEntry(BaseEventData eventData);
    void OnDeselectInventoryEntry(BaseEventData eventData);
  }
}
