/*
 * Holds mutable character state in memory and bridges it to the savegame system. A character's
 * runtime record is created on first access from the characters database defaults, then
 * overwritten by any savegame data stored under the character id. Getters and setters touch only
 * these cached records. onSaveSavegame writes every cached record back, and loading or unloading a
 * savegame drops the cache so the next access reads fresh data. Name, colour and internal-name
 * lookups bypass the cache and read the database directly.
 */
using System.Collections.Generic;

using UnityEngine;

using ZalveTec.Databases;
using ZalveTec.Nodes;
using ZalveTec.Savegame;
using ZalveTec.Systems;
using ZalveTec.AI;


namespace ZalveTec.Larry {
    [CreateAssetMenu(fileName = "CharacterSavegameEntry", menuName = "Larry/Savegames/CharacterSavegameEntry")]
    public class CharacterSavegameEntry : ASavegameEntry {
        /// <summary>
        /// Keyed by character id; null until first access and again after a load or unload.
        /// </summary>
        private Dictionary<string, CharacterRuntimeData> characterEntries;
        /// <summary>
        /// Static cache shared by every instance, filled on the first use of characterDB.
        /// </summary>
        private static CharactersDatabase _characterDB;

        private static CharactersDatabase characterDB {
            get {
                if(_characterDB == null) {
                    _characterDB = CBDatabaseManager.GetDatabase<CharactersDatabase>();
                }
                return _characterDB;
            }
        }

        /// <summary>
        /// Builds each record at most once per cache lifetime. The record is added to the
        /// dictionary before the savegame is read, so stored values overwrite the database
        /// defaults.
        /// </summary>
        private CharacterRuntimeData getEntry(string characterId) {
            if(characterEntries == null)
                characterEntries = new Dictionary<string, CharacterRuntimeData>();

            CharacterRuntimeData entry;
            if(!characterEntries.TryGetValue(characterId, out entry)) {
                var cEntry = characterDB.GetEntry(characterId) as CharactersDatabaseEntry;
                entry = new CharacterRuntimeData(cEntry);
                characterEntries.Add(characterId, entry);

                // if we are aleady playing a save-game, then we have to check, if the
                // savegame has entry for the character 
                if(savegameSystem.SavegameEntryExists(characterId)) {
                    savegameSystem.GetSavegameData(characterId, entry);
                }
            }

            return entry;
        }

        public string GetCharacterName(string characterId) {
            return (characterDB.GetEntry(characterId) as CharactersDatabaseEntry).CharacterName;
        }

        public string GetCharacterColor(string characterId) {
            var cEntry = characterDB.GetEntry(characterId) as CharactersDatabaseEntry;
            var colorRef = cEntry.GetTextColor();
            return colorRef.KeyId;
        }

        public string GetInternalName(string characterId) { 
            return characterDB.GetEntry(characterId).EntryKey.KeyName;
        }
            
        public string GetOutfit(string characterId) {
            CharacterRuntimeData entry = getEntry(characterId);
            return entry.outfitId;
        }

        public void SetOutfit(string characterId, string outfitId) {
            CharacterRuntimeData entry = getEntry(characterId);
            entry.outfitId = outfitId;
        }

        public string GetInventory(string characterId) {
            CharacterRuntimeData entry = getEntry(characterId);
            return entry.inventoryId;
        }

        /// <summary>
        /// In screen-position mode, the position and alignment come from the waypoint of the named
        /// screen position in the given screenInfo. In aligned mode, the stored aligned position is
        /// returned unchanged.
        /// </summary>
        public AlignedPosition GetAlignedPosition(string characterId, ScreenInfo screenInfo) {
            CharacterRuntimeData entry = getEntry(characterId);
            var apos = new AlignedPosition(entry.alignedPosition);
            if(!entry.useAlignedPosition) {
                ScreenPosition screenPosition = screenInfo.GetPosition(entry.screenPositionId);
                Waypoint waypoint = screenPosition.Waypoint;
                apos.position = waypoint.MapCoordinate.Pos;
                apos.alignment = waypoint.Alignment;
            }
            return apos;
        }

        /// <summary>
        /// Switches back to named-position mode; the stored aligned position stays but is ignored
        /// until SetPosition, SetAlignment or SetAlignedPosition turns aligned mode on again.
        /// </summary>
        public void SetScreenPosition(string characterId, string screenId, string screenPositionId) {
            CharacterRuntimeData entry = getEntry(characterId);
            entry.useAlignedPosition = false;
            entry.screenId = screenId;
            entry.screenPositionId = screenPositionId;
        }

        /// <summary>
        /// Turns on aligned mode and keeps whatever alignment was already stored.
        /// </summary>
        public void SetPosition(string characterId, Vector3 position) {
            CharacterRuntimeData entry = getEntry(characterId);
            entry.useAlignedPosition = true;
            entry.alignedPosition.position = position;
        }

        public void SetAlignment(string characterId, AgentAlignmentEnum alignment) {
            CharacterRuntimeData entry = getEntry(characterId);
            entry.useAlignedPosition = true;
            entry.alignedPosition.alignment = alignment;
        }

        public void SetAlignedPosition(string characterId, Vector3 position, AgentAlignmentEnum alignment) {
            CharacterRuntimeData entry = getEntry(characterId);
            entry.useAlignedPosition = true;
            entry.alignedPosition.position = position;
            entry.alignedPosition.alignment = alignment;
        }

        /// <summary>
        /// Compares the runtime screen id, so a character placed freely by SetPosition still counts
        /// as being on its last assigned screen.
        /// </summary>
        public bool IsCharacterOnScreen(string characterId,  string screenId) {
            CharacterRuntimeData entry = getEntry(characterId);
            return entry.screenId == screenId;
        }

        public string GetScreenOfCharacter(string characterId) {
            CharacterRuntimeData entry = getEntry(characterId);
            return entry.screenId;
        }

        /// <summary>
        /// Walks every database entry, so each character not yet cached gets a runtime record here,
        /// and each new record may read savegame data.
        /// </summary>
        public List<string> GetCharactersOnScreen(string screenId) {
            var charactersOnScreen = new List<string>();
            foreach(CharactersDatabaseEntry entry in characterDB) {
                var charId = entry.EntryKey.KeyID;
                if(IsCharacterOnScreen(charId, screenId)) {
                    charactersOnScreen.Add(charId);
                }
            }
            return charactersOnScreen;
        }

        /// <summary>
        /// Only characters accessed since the last load or unload are in the dictionary, so only
        /// they are written here.
        /// </summary>
        protected override void onSaveSavegame() {
            if(characterEntries == null)
                characterEntries = new Dictionary<string, CharacterRuntimeData>();

            foreach(KeyValuePair<string, CharacterRuntimeData> kvp in characterEntries) {
                savegameSystem.UpdateSavegameData(kvp.Key, kvp.Value);
            }
        }

        /// <summary>
        /// Dropping the cache makes getEntry rebuild records from the newly loaded data on the next
        /// access.
        /// </summary>
        protected override void onLoadSavegame() {
            characterEntries = null;
        }

        protected override void onUnloadSavegameData() {
            characterEntries = null;
        }
    }
}
