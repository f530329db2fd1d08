/*
 * Condition that is true when the slot last recorded in player prefs as current has both its
 * savegame file and metafile present; the system reference is static and looked up lazily.
 */
using UnityEngine;

using ZalveTec.Actions;
using ZalveTec.Systems;

namespace ZalveTec.Savegame
{
    [CBConditionName("Savegames/Last Savegame Exists")]
    public class SavegameExitsCondition : CBCondition, CBComponent<SavegameSystem>
    {
        static SavegameSystem savegameSystem;

        public void RegisterSystem(SavegameSystem System) {
            savegameSystem = System;
        }

        public override bool GetValue()
        {
            if (savegameSystem == null)
                RegisterSystem(SystemManager.GetSystem<SavegameSystem>());

            return savegameSystem.LastSavegameExists();
        }       
    }
}
