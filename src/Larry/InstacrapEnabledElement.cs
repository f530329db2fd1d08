/*
 * A boolean expression node that reports whether Instacrap is enabled and marks its owning
 * expression dirty whenever InstacrapSystem raises its enabled-state event. Initialize subscribes
 * the handler and DeInitialize removes it. Each of these methods, and GetValue, first fetches the
 * shared system from SystemManager if it is still null.
 */
using UnityEngine;
using UnityEngine.Playables;
using ZalveTec.Math;
using ZalveTec.Nodes;
using ZalveTec.Expressions;
using ZalveTec.Systems;
using ZalveTec.Utils;

namespace ZalveTec.Larry 
{
  [CBExpressionMenuEntry("Larry/Instacrap enabled")]
  public class InstacrapEnabledElement : CBBoolElement, CBComponent<InstacrapSystem>
  {
    private static InstacrapSystem instacrapSystem = null;

    public void RegisterSystem( InstacrapSystem System )
    {
      instacrapSystem = System;
    }

    public override void Initialize()
    {
      if ( instacrapSystem == null )
      {
        RegisterSystem( SystemManager.GetSystem<InstacrapSystem>() );
      }

      // The event is raised only when the saved flag actually changes, so this handler runs once
      // per change.
      instacrapSystem.InstacrapEnabledStateChangedEvent += onInstacrapEnabledStateChangedEvent;
    }
    
    public override void DeInitialize()
    {
      if ( instacrapSystem == null )
      {
        RegisterSystem( SystemManager.GetSystem<InstacrapSystem>() );
      }

      // This must remove the same handler that Initialize added; otherwise the static system's
      // event keeps this element referenced and keeps calling it.
      instacrapSystem.InstacrapEnabledStateChangedEvent -= onInstacrapEnabledStateChangedEvent;
    }

    public override bool GetValue()
    {
      if ( instacrapSystem == null )
      {
        RegisterSystem( SystemManager.GetSystem<InstacrapSystem>() );
      }

      return instacrapSystem.GetEnabledState();
    }

    /// <summary>
    /// The state argument is ignored, because GetValue recomputes the result from both the pi flag
    /// and the Instacrap flag.
    /// </summary>
    void onInstacrapEnabledStateChangedEvent( EnableStateEnum state )
    {
      expr.SetExpressionDirty();
    }

    /// <summary>
    /// The node output is the element itself, acting as the bool source.
    /// </summary>
    [CBNodeOutput]
    public CBBoolElement Output()
    {
      return this;
    }
  }
}
