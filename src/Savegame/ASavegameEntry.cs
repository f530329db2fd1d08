using UnityEngine;
using ZalveTec.Systems;

namespace ZalveTec.Savegame
{
    /// <summary>
    /// A ScriptableObject that saves and loads its data using <see cref="SavegameSystem"/>
    /// </summary>
    public abstract class ASavegameEntry : ScriptableObject, CBComponent<SavegameSystem>
    {
        static SavegameSystem _savegameSystem;
        protected static SavegameSystem savegameSystem
        {
            get
            {
                // Fetched lazily and cached in a static, so every subclass shares one system.
                if (_savegameSystem == null)
                    _savegameSystem = SystemManager.GetSystem<SavegameSystem>();
                return _savegameSystem;
            }
        }

        /// <summary>
        /// Called when a savegame is saved. Must be overwritten by derived type
        /// </summary>
        protected abstract void onSaveSavegame();

        /// <summary>
        /// Called when a savegame is loaded. Must be overwritten by derived type
        /// </summary>
        protected abstract void onLoadSavegame();

        /// <summary>
        /// Called when savegame is unloaded. Must be overwritten by derived type
        /// </summary>
        protected abstract void onUnloadSavegameData();

        public void RegisterSystem(SavegameSystem System)
        {
            _savegameSystem = System;
        }

        /// <summary>
        /// Resgisters Listeners for Load, Save and Unload
        /// </summary>
        public void RegisterListeners()
        {
            // The getter already tries SystemManager, so this is a second attempt.
            if (savegameSystem == null)
                RegisterSystem(SystemManager.GetSystem<SavegameSystem>());

            savegameSystem.SavegameLoadEvent += onLoadSavegame;
            savegameSystem.SavegameSaveEvent += onSaveSavegame;
            savegameSystem.UnloadSavegameDataEvent += onUnloadSavegameData;
            // Reads the current data at once, so the object is filled even if the load event has
            // already fired.
            onLoadSavegame();
        }

        /// <summary>
        /// Deregisters Listerners.
        /// </summary>
        public void DeregisterListeners()
        {
            if (savegameSystem == null)
                RegisterSystem(SystemManager.GetSystem<SavegameSystem>());

            savegameSystem.SavegameLoadEvent -= onLoadSavegame;
            savegameSystem.SavegameSaveEvent -= onSaveSavegame;
            savegameSystem.UnloadSavegameDataEvent -= onUnloadSavegameData;
            // The last state is stored in memory only; nothing is written to disk here.
            onSaveSavegame();
        }
    }
}
