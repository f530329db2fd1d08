using UnityEngine;

using ZalveTec.Databases;
using ZalveTec.Nodes;
using ZalveTec.Savegame;
using ZalveTec.Systems;
using ZalveTec.AI;
using ZalveTec.Utils;


namespace ZalveTec.Larry {
    /// <summary>
    /// Stores the main-character state under its own savegame id, read lazily from the current save
    /// game.
    /// </summary>
    [CreateAssetMenu(fileName = "CharacterSystemSavegameEntry", menuName = "Larry/Savegames/CharacterSystemSavegameEntry")]
    public class CharacterSystemSavegameEntry : ASavegameEntry {
        [SerializeField]
        [UniqueIdentifier]
        private string savegameID;

        private CharacterSystemRuntimeData entry;
        private static CharactersDatabase _characterDB;

        private static CharactersDatabase characterDB {
            get {
                if(_characterDB == null) {
                    _characterDB = CBDatabaseManager.GetDatabase<CharactersDatabase>();
                }
                return _characterDB;
            }
        }

        private CharacterSystemRuntimeData getEntry() {
            if(entry == null) {
                entry = new CharacterSystemRuntimeData();

                // if we are aleady playing a save-game, then we have to check, if the
                // savegame has an entry for the character system
                if(savegameSystem.SavegameEntryExists(savegameID)) {
                    savegameSystem.GetSavegameData(savegameID, entry);
                }
            }

            return entry;
        }
            
        public bool IsMainCharacterActive() {
            var entry = getEntry();
            return entry.mainCharacterActive;
        }

        public string GetMainCharacter() {
            var entry = getEntry();
            return entry.mainCharacterId;
        }

        public void SetMainCharacter(string characterId) {
            var entry = getEntry();
            entry.mainCharacterActive = true;
            entry.mainCharacterId = characterId;
        }

        protected override void onSaveSavegame() {
            // Reads the stored data, or default values when there is none, if nothing was accessed
            // since the last load, so a saved game always holds this entry.
            savegameSystem.UpdateSavegameData(savegameID, getEntry());
        }

        /// <summary>
        /// Dropping the cached entry makes the next read come from the loaded save.
        /// </summary>
        protected override void onLoadSavegame() {
            entry = null;
        }

        protected override void onUnloadSavegameData() {
            entry = null;
        }
    }
}
