/*
 * Stores the Unter app's enabled state in the savegame under a unique serialized id. The runtime
 * data is built on first access, filled from the savegame if a record exists under that id, and
 * dropped on load or unload so the next access reads fresh data. Saving always writes it, using
 * defaults if it was never touched.
 */
using ZalveTec.Savegame;
using UnityEngine;

namespace ZalveTec.Larry
{
    [CreateAssetMenu(fileName = "UnterSystemSavegameEntry", menuName = "Larry/Savegames/UnterSystemSavegameEntry")]
    public class UnterSystemSavegameEntry : ASavegameEntry
    {
        [SerializeField, Utils.UniqueIdentifier] private string savegameID;

        private UnterSystemRuntimeData entry;

        /// <summary>
        /// Fills a fresh object with defaults first, so an id with no saved record yields the
        /// disabled state.
        /// </summary>
        private UnterSystemRuntimeData getEntry()
        {
            if(entry == null)
            {
                entry = new UnterSystemRuntimeData();
                if (savegameSystem.SavegameEntryExists(savegameID))
                {
                    savegameSystem.GetSavegameData(savegameID, entry);
                }
            }
            return entry;
        }

        public void SetUnterEnabled(Utils.EnableStateEnum state)
        {
            UnterSystemRuntimeData unterEntry = getEntry();
            unterEntry.Enabled = state;
        }

        /// <summary>
        /// Returns the stored enabled state.
        /// </summary>
        public Utils.EnableStateEnum GetUnterUnlocked()
        {
            UnterSystemRuntimeData unterEntry = getEntry();
            return unterEntry.Enabled;
        }

        protected override void onSaveSavegame()
        {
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
