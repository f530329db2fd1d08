/*
 * A command that adds the referenced sequence's key to the saved unlock list through
 * InstacrapSystem. The system ignores sequences that are already unlocked and raises
 * InstacrapSequenceUnlockedEvent for the rest.
 */
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.Playables;
using ZalveTec.Systems;
using ZalveTec.Databases;
using ZalveTec.Actions;
using ZalveTec.Math;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
  [CBStatementMenuEntry("Instacrap/Unlock Instacrap Sequence")]
  public class UnlockInstacrapSequenceCommand : CBCommand, CBComponent<InstacrapSystem>
  {
    [SerializeField]
    [CBDatabaseRefType(typeof(InstacrapDatabase))]
    private CBDatabaseRef sequence;

    private static InstacrapSystem instacrapSystem;

    public void RegisterSystem( InstacrapSystem insertCrapSystem )
    {
      instacrapSystem = insertCrapSystem;
    }

    public override void ResolveReferences( IExposedPropertyTable resolver )
    {

    }

    public override void StartExecution()
    {
      if ( instacrapSystem == null )
      {
        RegisterSystem( SystemManager.GetSystem<InstacrapSystem>() );
      }

      // Running this again for the same sequence changes nothing and raises no second event.
      instacrapSystem.SetInstacrapSequenceUnlocked( sequence, true );
    }
  
    /// <summary>
    /// Skipping performs the unlock anyway, so a skipped command never leaves the sequence locked.
    /// </summary>
    public override void SkipExecution()
    {
      StartExecution();
    }
  }
}
