/*
 * A condition that compares InstacrapSystem's current playmode against a serialized playmode
 * value. The playmode is the one stored by the last call that started a sequence.
 */
using UnityEngine;
using UnityEngine.Playables;
using ZalveTec.Databases;
using ZalveTec.Actions;
using ZalveTec.Systems;

namespace ZalveTec.Larry
{
  [CBConditionName( "Larry/Instacrap/Instacrap Playmode" )]
	public class InstacrapPlaymodeCondition : CBCondition, CBComponent<InstacrapSystem>
  {
    [SerializeField]
    private InstacrapPlaymodeEnum compareTo;

    private static InstacrapSystem instacrapSystem;

    public void RegisterSystem( InstacrapSystem instacrapSystem )
    {
      InstacrapPlaymodeCondition.instacrapSystem = instacrapSystem;
    }

    public override bool GetValue()
    {
      if ( instacrapSystem == null )
      {
        RegisterSystem( SystemManager.GetSystem<InstacrapSystem>() );
      }

      // Before any sequence has been started, this compares against whatever playmode value the
      // system was serialized with.
      return instacrapSystem.GetCurrentPlaymode() == compareTo;
    }
  }
}
