/*
 * A condition that is true when InstacrapSystem's combined enabled state equals the serialized
 * isTrue flag, so the same class can test for either enabled or disabled.
 */
using UnityEngine;
using UnityEngine.Playables;
using ZalveTec.Databases;
using ZalveTec.Actions;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
  [CBConditionName( "Larry/Instacrap/Instacrap Enabled" )]
  public class InstacrapEnabledCondition : CBCondition, CBComponent<InstacrapSystem>
  {
    [SerializeField]
    bool isTrue;

    /// <summary>
    /// Shared by every instance of this condition, and fetched from SystemManager on the first
    /// evaluation that finds it null.
    /// </summary>
    private static InstacrapSystem instacrapSystem;

    public void RegisterSystem( InstacrapSystem System )
    {
      instacrapSystem = System;
    }

    public override bool GetValue()
    {
      if( instacrapSystem == null )
      {
        RegisterSystem( SystemManager.GetSystem<InstacrapSystem>() );
      }

      // For example, with isTrue false the condition holds while Instacrap or the pi system is
      // disabled.
      return instacrapSystem.GetEnabledState() == isTrue;
    }

  }
}
