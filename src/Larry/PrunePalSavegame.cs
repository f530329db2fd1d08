/*
 * Holds the persisted Prune Pal unlock flag. The entry keeps one PrunePalSystemRuntimeData in
 * memory, built on first access from the savegame entry under savegameID if one exists, and
 * otherwise left at its default of false. Loading or unloading savegame data drops the cached
 * copy, so the next access reads it again.
 */
using ZalveTec.Savegame;
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Larry
{
    [System.Serializable]
    public class PrunePalSystemRuntimeData
    {
        public bool prunePalUnlocked;
    }

    [CreateAssetMenu(fileName = "PrunePalSystemSavegameEntry", menuName = "Larry/Savegames/PrunePalSystemSavegameEntry")]
    public class PrunePalSystemSavegameEntry : ASavegameEntry
    {
        [SerializeField]
        [UniqueIdentifier]
        private string savegameID;

        private PrunePalSystemRuntimeData entry;

        private PrunePalSystemRuntimeData getEntry()
        {
            // A null entry means the data must be read again; when no savegame entry exists,
            // prunePalUnlocked stays false.
            if (entry == null)
            {
                entry = new PrunePalSystemRuntimeData();
                if (savegameSystem.SavegameEntryExists(savegameID))
                {
                    savegameSystem.GetSavegameData(savegameID, entry);
                }
            }

            return entry;
        }

        public void EnablePrunePal()
        {
            var entry = getEntry();
            entry.prunePalUnlocked = true;
        }

        public bool IsPrunepalEnabled()
        {
            var entry = getEntry();
            return entry.prunePalUnlocked;
        }

        /// <summary>
        /// Writes the current entry; if nothing read or changed it since the last load, it is read
        /// from the savegame first.
        /// </summary>
        protected override void onSaveSavegame()
        {
            savegameSystem.UpdateSavegameData(savegameID, getEntry());
        }

        protected override void onLoadSavegame()
        {
            // Clearing the cache makes getEntry read the newly loaded data instead of keeping
            // values from the previous savegame.
            entry = null;
        }

        protected override void onUnloadSavegameData()
        {
            entry = null;
        }
    }
}
