using UnityEngine;

using ZalveTec.Savegame;
using ZalveTec.Systems;

namespace ZalveTec.Utils
{

    /// <summary>
    /// A MonoBehaviour that measures how much Time was spent playing
    /// </summary>
    public class MeasurePlayTime : MonoBehaviour, CBComponent<SavegameSystem>
    {
        /// <summary>
        /// The savegame identifier.
        /// </summary>
        [SerializeField]
        [UniqueIdentifier]
        string SavegameID;
        /// <summary>
        /// The play time in seconds.
        /// </summary>
        [ReadOnly]
        public float PlayTime;
        /// <summary>
        /// The current time at last update
        /// </summary>
        float last;

        SavegameSystem savegameSystem;

        /// <summary>
        /// Awake this instance.
        /// </summary>
        void Awake()
        {
            // Play time is measured from this point, so the first save counts time since Awake, or
            // since the last unload or save.
            last = Time.realtimeSinceStartup;
        }

        public void RegisterSystem(SavegameSystem System)
        {
            // Registers only once, so repeated OnEnable calls never add the same handlers twice.
            if (savegameSystem == null)
            {
                savegameSystem = System;
                savegameSystem.SavegameLoadEvent += OnLoadSavegame;
                savegameSystem.SavegameSaveEvent += OnSaveSavegame;
                savegameSystem.UnloadSavegameDataEvent += OnUnloadSavegameData;
                // Reads any play time already in the loaded data right away, because the load
                // event for it may have fired before this component registered.
                OnLoadSavegame();
            }
        }

        public void OnUnloadSavegameData()
        {
            PlayTime = 0;
            // Restarts the interval too, so time spent before the unload is not added to the next
            // savegame's total.
            last = Time.realtimeSinceStartup;
        }

        void OnEnable()
        {
            if (savegameSystem == null)
            {
                SavegameSystem saveSystem = SystemManager.GetSystem<SavegameSystem>();
                if (saveSystem == null)
                    return;

                RegisterSystem(saveSystem);
            }
        }

        void OnDestroy()
        {
            if (savegameSystem == null)
            {
                SavegameSystem saveSystem = SystemManager.GetSystem<SavegameSystem>();
                if (saveSystem == null)
                    return;

                RegisterSystem(saveSystem);
            }

            // Unsubscribes before the final save, so this component's handlers do not run again
            // for it.
            savegameSystem.SavegameLoadEvent -= OnLoadSavegame;
            savegameSystem.SavegameSaveEvent -= OnSaveSavegame;
            savegameSystem.UnloadSavegameDataEvent -= OnUnloadSavegameData;
            // Stores the time counted so far before the component goes away.
            OnSaveSavegame();
        }

        void OnDisable()
        {
            if (savegameSystem == null)
            {
                SavegameSystem saveSystem = SystemManager.GetSystem<SavegameSystem>();
                if (saveSystem == null)
                    return;

                RegisterSystem(saveSystem);
            }

            // Unsubscribes and saves on disable as well, then clears savegameSystem so OnEnable
            // registers again.
            savegameSystem.SavegameLoadEvent -= OnLoadSavegame;
            savegameSystem.SavegameSaveEvent -= OnSaveSavegame;
            savegameSystem.UnloadSavegameDataEvent -= OnUnloadSavegameData;
            OnSaveSavegame();
            savegameSystem = null;
        }

        /// <summary>
        /// Called when a savegame is loaded. Reads the stored play time.
        /// </summary>
        public void OnLoadSavegame()
        {
            // Leaves PlayTime as it is when the savegame has no entry under SavegameID.
            if (savegameSystem.SavegameEntryExists(SavegameID))
            {
                SaveData data = new SaveData();
                savegameSystem.GetSavegameData(SavegameID, data);
                PlayTime = data.Time;
            }
        }


        /// <summary>
        /// Called when a savegame is saved. Stores the updated play time.
        /// </summary>
        public void OnSaveSavegame()
        {
            // Update the time
            float current = Time.realtimeSinceStartup;
            // Realtime is used, so the time keeps counting while Time.timeScale is zero. Example:
            // last 10.0 and current 70.5 add 60.5 seconds.
            float diff = current - last;
            last = current;
            PlayTime += diff;

            // This only updates the in-memory entry; SavegameSystem writes it to disk afterwards.
            SaveData saveData = new SaveData(PlayTime);
            savegameSystem.UpdateSavegameData(SavegameID, saveData);
        }

        /// <summary>
        /// Serialized with JsonUtility, which needs public fields and a parameterless constructor.
        /// </summary>
        [System.Serializable]
        public class SaveData
        {
            public float Time;

            public SaveData() { }

            public SaveData(float time)
            {
                Time = time;
            }
        }
    }
}
