/*
 * Stores which screen is current as a single record saved under this asset's savegameID. The
 * record is created on first access and filled from the savegame if an entry for that id exists.
 * Setting the screen only changes this record until onSaveSavegame writes it. Loading or unloading
 * resets the record, so the next access reads the savegame again.
 */
using ZalveTec.Systems;
using UnityEngine;
using ZalveTec.Utils;
using ZalveTec.Savegame;

namespace ZalveTec.Larry
{
    [System.Serializable]
    public class ScreenSystemRuntimeData
    {
        public string screenId;
    }

    [CreateAssetMenu(fileName = "ScreenSystemSavegameEntry", menuName = "Larry/Savegames/ScreenSystemSavegameEntry")]
    public class ScreenSystemSavegameEntry : ASavegameEntry
    {
        [SerializeField, UniqueIdentifier] private string savegameID;
        private ScreenSystemRuntimeData entry;

        private ScreenSystemRuntimeData getEntry()
        {
            if (entry == null)
            {
                entry = new ScreenSystemRuntimeData();

                if (savegameSystem.SavegameEntryExists(savegameID))
                {
                    savegameSystem.GetSavegameData(savegameID, entry);
                }
            }

            return entry;
        }

        public string GetCurrentScreen()
        {
            ScreenSystemRuntimeData entry = getEntry();
            // Null when neither SetCurrentScreen nor the savegame has supplied a screen.
            return entry.screenId;
        }

        public void SetCurrentScreen(string screenId)
        {
            ScreenSystemRuntimeData entry = getEntry();
            entry.screenId = screenId;
        }

        protected override void onSaveSavegame()
        {
            // Goes through getEntry, so the data is created or read back from the savegame first
            // if nothing accessed it since the last reset.
            savegameSystem.UpdateSavegameData(savegameID, getEntry());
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
