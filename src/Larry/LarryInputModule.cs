/*
 * Static handlers in the ExecuteEvents.EventFunction form, so that ExecuteEvents can route
 * inventory select and deselect events to IInventoryEventHandler components.
 */
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace ZalveTec.Larry
{
  public static class LarryInputModule
  {
    /// <summary>
    /// Stored once in readonly fields, so each dispatch passes the same delegate instance.
    /// </summary>
    public static readonly ExecuteEvents.EventFunction<IInventoryEventHandler> inventorySelectHandler = ExecuteInventorySelect;

    public static readonly ExecuteEvents.EventFunction<IInventoryEventHandler> inventoryDeselectHandler = ExecuteInventoryDeselect;

    /// <summary>
    /// Passes the event data through unchanged to the handler's select method.
    /// </summary>
    private static void ExecuteInventorySelect(IInventoryEventHandler handler, BaseEventData data)
    {
      handler.OnSelectInventoryEntry(data);
    }

    private static void ExecuteInventoryDeselect(IInventoryEventHandler handler, BaseEventData data)
    {
      handler.OnDeselectInventoryEntry(data);
    }
  }
}
