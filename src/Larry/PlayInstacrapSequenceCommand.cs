/*
 * A scripted command that plays the referenced Instacrap sequence through InstacrapSystem,
 * optionally unlocking it first and setting the chosen playmode.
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
  [CBStatementMenuEntry("Instacrap/Play Instacrap Sequence")]
  public class PlayInstacrapSequenceCommand : CBCommand, CBComponent<InstacrapSystem>
  {
    [SerializeField]
    [CBDatabaseRefType(typeof(InstacrapDatabase))]
    private CBDatabaseRef sequence;

    /// <summary>
    /// Defaults to true, so a played sequence is also unlocked in the app unless this is cleared.
    /// </summary>
    [SerializeField]
    private bool alsoUnlock = true;

    [SerializeField]
    private InstacrapPlaymodeEnum playmode;

    /// <summary>
    /// Shared by all instances and fetched from SystemManager on the first run that finds it null.
    /// </summary>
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

      // This loads the scene linked to the sequence's database entry.
      instacrapSystem.PlayInstacrapSequence( sequence, alsoUnlock, playmode );
    }
  
    /// <summary>
    /// Skipping still plays the sequence, so a skipped command loads the scene exactly as running
    /// it would.
    /// </summary>
    public override void SkipExecution()
    {
      StartExecution();
    }
  }
}
