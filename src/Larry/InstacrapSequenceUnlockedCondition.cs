/*
 * A condition that asks InstacrapSystem whether the referenced sequence's key is in the saved
 * unlock list, then compares that answer with isTrue.
 */
using UnityEngine;
using UnityEngine.Playables;
using ZalveTec.Databases;
using ZalveTec.Actions;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
  [CBConditionName( "Larry/Instacrap/Instacrap Sequence Unlocked" )]
  public class InstacrapSequenceUnlockedCondition : CBCondition, CBComponent<InstacrapSystem>
  {
    [SerializeField]
    [CBDatabaseRefType(typeof(InstacrapDatabase))]
    private CBDatabaseRef sequence;

    [SerializeField]
    bool isTrue;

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

      // With isTrue false, a sequence that is still locked gives false == false, which is true.
      // This lets scripts react to locked sequences.
      return instacrapSystem.GetInstacrapSequenceUnlocked( sequence ) == isTrue;
    }
  }
}
