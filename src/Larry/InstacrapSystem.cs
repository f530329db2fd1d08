/*
 * Holds the Instacrap state. The enabled flag and the unlocked sequence keys are kept in a
 * savegame entry, and the playmode of the sequence being played is tracked here. A sequence is
 * started by loading the scene linked to it in the Instacrap database. Commands and conditions
 * call into this system, while InstacrapView and InstacrapEnabledElement subscribe to its two
 * events. The database is fetched in Awake, so playback calls depend on Awake having run.
 */
using System;
using System.ComponentModel;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ZalveTec.Systems;
using ZalveTec.Databases;
using ZalveTec.References;
using ZalveTec.Utils;
using ZalveTec.Savegame;

namespace ZalveTec.Larry
{
  [DisallowMultipleComponent]
  [RequireComponent( typeof( SystemManager ) )]
  public class InstacrapSystem : CBSystem
  {
    [Header( "Savegame Entries" )]
    [SerializeField]
    private InstacrapSystemSavegameEntry systemData;

    [Header( "System dependencies" )]
    [SerializeField]
    private PiSystem piSystem;
    
    [SerializeField]
    private ScreenSystem screenSystem;

    [Header( "Runtime Data" )]
    [SerializeField]
    [ReadOnly]
    private InstacrapPlaymodeEnum playmode;

    /// <summary>
    /// Static, so it is shared across instances, and assigned in Awake.
    /// </summary>
    private static InstacrapDatabase instacrapDatabase = null;

    void Awake()
    {
      instacrapDatabase = CBDatabaseManager.GetDatabase<InstacrapDatabase>();
    }

    /// <summary>
    /// The savegame entry's listeners follow this component's enabled state. OnDestroy deregisters
    /// them a second time.
    /// </summary>
    void OnEnable()
    {
      systemData.RegisterListeners();
    }

    void OnDisable()
    {
      systemData.DeregisterListeners();
    }

    void OnDestroy()
    {
      systemData.DeregisterListeners();
    }

    /// <summary>
    /// The unlock happens before the scene load, so InstacrapSequenceUnlockedEvent listeners run
    /// before loading starts. The playmode is stored before LoadScene is called.
    /// </summary>
    public void PlayInstacrapSequence( CBDatabaseRef sequenceRef, bool unlock, InstacrapPlaymodeEnum playmode )
    {
      if( unlock )
      {
        // If the sequence is already unlocked, this adds no duplicate key and raises no event.
        SetInstacrapSequenceUnlocked( sequenceRef, true ); 
      }

      Debug.Log( "Play Instacrap Sequence: " + sequenceRef.KeyId );

      InstacrapDatabaseEntry instacrapDatabaseEntry = instacrapDatabase.GetEntry( sequenceRef );
      String sceneName = instacrapDatabaseEntry.GetLinkedSceneName();
      this.playmode = playmode;

      screenSystem.LoadScene( sceneName );
    }

    /// <summary>
    /// The in-game entry point. It never unlocks anything and always sets PlayFromGame, which
    /// InstacrapPlaymodeCondition can test for.
    /// </summary>
    public void PlayInstacrapSequenceFromGame( CBDatabaseRef sequenceRef )
    {
      InstacrapDatabaseEntry instacrapDatabaseEntry = instacrapDatabase.GetEntry( sequenceRef );
      String sceneName = instacrapDatabaseEntry.GetLinkedSceneName();
      playmode = InstacrapPlaymodeEnum.PlayFromGame;

      screenSystem.LoadScene( sceneName );
    }

    public InstacrapPlaymodeEnum GetCurrentPlaymode()
    {
      return playmode;
    }

    public delegate void InstacrapEnabledStateChangedDelegate( EnableStateEnum state );
    public event InstacrapEnabledStateChangedDelegate InstacrapEnabledStateChangedEvent;

    /// <summary>
    /// The event fires only when the stored flag changes, and it reports the combined state. For
    /// example, enabling Instacrap while the pi system is disabled stores Enable but raises
    /// Disable.
    /// </summary>
    public void SetEnabledState( EnableStateEnum state )
    {
      if( systemData.GetInstacrapEnabled() != state )
      {
        systemData.SetInstacrapEnabled( state );

        throwInstacrapStateChangedEvent( GetEnabledState() ? EnableStateEnum.Enable : EnableStateEnum.Disable );
      }
    }

    /// <summary>
    /// True only when both the pi system and the saved Instacrap flag are Enable.
    /// </summary>
    public bool GetEnabledState()
    {
      return ( piSystem.GetEnabledState() == EnableStateEnum.Enable ) && ( systemData.GetInstacrapEnabled() == EnableStateEnum.Enable );
    }

    public delegate void InstacrapSequenceUnlockedDelegate( CBDatabaseRef sequenceRef );
    public event InstacrapSequenceUnlockedDelegate InstacrapSequenceUnlockedEvent;

    /// <summary>
    /// The guard keeps duplicates out of the key list and raises the unlock event at most once for
    /// each sequence.
    /// </summary>
    public void SetInstacrapSequenceUnlocked( CBDatabaseRef sequenceRef, bool unlock )
    {
      if ( !systemData.IsSequenceUnlocked( sequenceRef ) )
      {
        Debug.Log( "Unlock Instacrap Sequence: " + sequenceRef.KeyId );

        systemData.UnlockSequence( sequenceRef );

        throwInstacrapSequenceUnlockedEvent( sequenceRef );
      }
    }

    /// <summary>
    /// Reads straight from the savegame entry, so the result reflects the loaded savegame.
    /// </summary>
    public bool GetInstacrapSequenceUnlocked( CBDatabaseRef sequence )
    {
      return systemData.IsSequenceUnlocked( sequence );
    }

    /// <summary>
    /// The null check skips raising the event when there are no subscribers.
    /// </summary>
    private void throwInstacrapStateChangedEvent( EnableStateEnum state )
    {
      if( InstacrapEnabledStateChangedEvent != null )
      {
        InstacrapEnabledStateChangedEvent( state );
      }
    }

    private void throwInstacrapSequenceUnlockedEvent( CBDatabaseRef sequenceRef )
    {
      if( InstacrapSequenceUnlockedEvent != null )
      {
        InstacrapSequenceUnlockedEvent( sequenceRef );
      }
    }
  }
}
