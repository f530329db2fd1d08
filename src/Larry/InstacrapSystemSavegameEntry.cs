/*
 * Persists the Instacrap state through the savegame system. It holds a serializable record with
 * the enabled flag and the list of unlocked sequence keys. The record is loaded lazily on first
 * access and written back on save. Loading or unloading a savegame only drops the cached record,
 * so the next getter rebuilds it from whatever data is current.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZalveTec.Databases;
using ZalveTec.Savegame;
using ZalveTec.Utils;


namespace ZalveTec.Larry
{
  /// <summary>
  /// The constructor defaults are disabled with an empty unlock list; these values remain when no
  /// saved entry exists.
  /// </summary>
  [Serializable]
	public class InstacrapSystemRuntimeData
	{
		public EnableStateEnum Enabled;
		public List<string> UnlockedSequences;
    
    public InstacrapSystemRuntimeData()
    {
      Enabled = EnableStateEnum.Disable;
      UnlockedSequences = new List<String>();
    }
  }

  [CreateAssetMenu( fileName = "InstacrapSystemSavegameEntry", menuName = "Larry/Savegames/InstacrapSystemSavegameEntry" )]
  public class InstacrapSystemSavegameEntry : ASavegameEntry
  {
    [SerializeField]
    [UniqueIdentifier]
    private string savegameID;

    /// <summary>
    /// The cached record. Null means it must be rebuilt from savegame data on the next access.
    /// </summary>
    private InstacrapSystemRuntimeData entry;

    /// <summary>
    /// A fresh default record is created first, and GetSavegameData fills it in place only when
    /// savegameID already has saved data.
    /// </summary>
    private InstacrapSystemRuntimeData getEntry()
    {
      if( entry == null )
      {
        entry = new InstacrapSystemRuntimeData();
       
        if( savegameSystem.SavegameEntryExists( savegameID ) )
        {
          savegameSystem.GetSavegameData( savegameID, entry );
        }
      }

      return entry;
    }

    public void SetInstacrapEnabled( EnableStateEnum state )
    {
      InstacrapSystemRuntimeData entry = getEntry();
      entry.Enabled = state;
    }

    public EnableStateEnum GetInstacrapEnabled()
    {
      InstacrapSystemRuntimeData entry = getEntry();
      return entry.Enabled;
    }

    /// <summary>
    /// There is no duplicate check here. InstacrapSystem calls IsSequenceUnlocked before calling
    /// this.
    /// </summary>
    public void UnlockSequence( CBDatabaseRef sequenceRef )
    {
      InstacrapSystemRuntimeData entry = getEntry();
      entry.UnlockedSequences.Add( sequenceRef.KeyId );
    }

    /// <summary>
    /// Sequences are matched by their KeyId string alone.
    /// </summary>
    public bool IsSequenceUnlocked( CBDatabaseRef sequenceRef )
    {
      InstacrapSystemRuntimeData entry = getEntry();
      return entry.UnlockedSequences.Contains( sequenceRef.KeyId );
    }

    /// <summary>
    /// Builds the record if it has not been built yet, so saving without any prior access still
    /// writes defaults or reloaded data.
    /// </summary>
    protected override void onSaveSavegame()
    {
      savegameSystem.UpdateSavegameData( savegameID, getEntry() );
    }

    protected override void onLoadSavegame()
    {
      entry = null;
    }

    protected override void onUnloadSavegameData()
    {
      entry = null;
    }
  }
}
