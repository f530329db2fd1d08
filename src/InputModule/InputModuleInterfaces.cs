/*
 * Declares an internal module that adds and removes event handlers, and the handler contract that
 * runs against an event system and a target object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZalveTec.InputModule
{
  internal interface ICBInputModule
  {
    void AddInputEvent(ICBInputModuleEventHandler eventHandler);
    void RemoveInputEvent(ICBInputModuleEventHandler eventHandler);
  }

  public interface ICBInputModuleEventHandler
  {
    /// <summary>
    /// The bool result is the handler's report back to the module that runs it.
    /// </summary>
    bool Execute(EventSystem eventSystem, GameObject gameObject);
  }
}
