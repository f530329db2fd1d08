/*
 * A command that sets the saved Instacrap enabled flag to the configured state. InstacrapSystem
 * raises its changed event only when the flag actually changes.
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
  [CBStatementMenuEntry("Instacrap/Enable Instacrap")]
  public class UnlockInstacrapCommand : CBCommand, CBComponent<InstacrapSystem>
  {
    [SerializeField]
    private EnableStateEnum state;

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

      // Setting Enable while the pi system is disabled stores Enable, but GetEnabledState still
      // reports false.
      instacrapSystem.SetEnabledState( state );
    }
  
    /// <summary>
    /// Skipping applies the same state change, so the saved flag ends up the same either way.
    /// </summary>
    public override void SkipExecution()
    {
      StartExecution();
    }
  }
}
