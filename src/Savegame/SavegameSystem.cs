using System.Collections.Generic;
using UnityEngine;
using ZalveTec.Settings;
using ZalveTec.Databases;
using ZalveTec.Systems;

namespace ZalveTec.Savegame
{
    /// <summary>
    /// Savegame system.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(SystemManager))]
    public class SavegameSystem : CBSystem
    {
        [Header("Config")]
        [SerializeField]
        [CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        CBDatabaseRef currentSavegamePref;
        [SerializeField]
        private bool prettyPrint = false;
        [SerializeField]
        private SavegameMetafileManager savegameMetafileManager;
        [Header("Switch Config")]
        [SerializeField]
        string MountName;
        [Header("System dependencies")]
        [SerializeField]
        PlayerPrefsSystem playerPrefSystem;

        public delegate void SavegameLoadDelegate();
        /// <summary>
        /// Occurs when savegame load event.
        /// </summary>
        public event SavegameLoadDelegate SavegameLoadEvent;

        public delegate void SavegameSaveDelegate();
        /// <summary>
        /// Occurs when savegame save event.
        /// </summary>
        public event SavegameSaveDelegate SavegameSaveEvent;

        public delegate void SavegameFinishedLoadingDelegate();
        /// <summary>
        /// Occurs when savegame finished loading event.
        /// </summary>
        public event SavegameFinishedLoadingDelegate SavegameFinishedLoadingEvent;

        public delegate void SavegameStartedLoadingDelegate();
        /// <summary>
        /// Occurs when savegame started loading event.
        /// </summary>
        public event SavegameStartedLoadingDelegate SavegameStartedLoadingEvent;

        public delegate void SavegameStartedSavingDelegate();
        /// <summary>
        /// Occurs when savegame started saving event.
        /// </summary>
        public event SavegameStartedSavingDelegate SavegameStartedSavingEvent;

        public delegate void SavegameFinishedSavingDelegate();
        /// <summary>
        /// Occurs when savegame finished saving event.
        /// </summary>
        public event SavegameFinishedSavingDelegate SavegameFinishedSavingEvent;

        public delegate void UnloadSavegameDataDelegate();
        /// <summary>
        /// Occurs when unload savegame data event.
        /// </summary>
        public event UnloadSavegameDataDelegate UnloadSavegameDataEvent;

        /// <summary>
        /// The current slot is stored in player prefs, so it survives restarts. Every set writes
        /// the prefs to disk at once.
        /// </summary>
        private int currentSavegameId
        {
            get
            {
                return playerPrefSystem.GetInt(currentSavegamePref);
            }
            set
            {
                playerPrefSystem.SetInt(currentSavegamePref, value);
                playerPrefSystem.SavePlayerPrefs();
            }
        }

        /// <summary>
        /// Dictionary of all savegame data entries
        /// </summary>
        Dictionary<string, SavegameEntry> savegameData;

        // Use this for initialization
        void Awake()
        {
            // Copies the configured mount name into the static utils before any file access.
            SavegameUtils.MountName = MountName;
            savegameData = new Dictionary<string, SavegameEntry>();
        }

        void OnDestroy()
        {
        }

        void Start()
        {
            // Loads metafiles in Start, so the metafile manager has already run its Awake.
            ReInit();
        }

        /// <summary>
        /// Reread savegames
        /// </summary>
        public void ReInit()
        {
            // Update SavegameMetaData
            savegameMetafileManager.ReadAllMetafiles();
        }

        /// <summary>
        /// Determines whether a savegame entry with the specified <paramref name="id"/> exists.
        /// </summary>
        /// <returns><c>true</c> if a savegame entry with the specified <paramref name="id"/> exists; otherwise, <c>false</c>.</returns>
        /// <param name="id">The savegame entry identifier.</param>
        public bool SavegameEntryExists(string id)
        {
            if (savegameData != null)
                return savegameData.ContainsKey(id);

            return false;
        }

        /// <summary>
        /// Updates the savegame data of given savegame entry <paramref name="id"/>. If data is not already in <see cref="savegameData"/>, it is created.
        /// </summary>
        /// <param name="id">The savegame entry identifier.</param>
        /// <param name="dataClass">Dataclass.</param>
        public void UpdateSavegameData(string id, object dataClass)
        {
            if (savegameData != null)
            {
                SavegameEntry data;
                if (!savegameData.TryGetValue(id, out data))
                {
                    data = new SavegameEntry()
                    {
                        id = id,
                        content = string.Empty
                    };
                    // A new entry is stored before its content is set, and then the content is
                    // overwritten with the JSON.
                    savegameData[id] = data;
                }
                data.content = JsonUtility.ToJson(dataClass, prettyPrint);

            }
        }

        /// <summary>
        /// Gets the savegame data of a given savegame entry <paramref name="id"/>.
        /// </summary>
        /// <param name="id">The savegame entry identifier.</param>
        /// <param name="dataClass">Dataclass.</param>
        public void GetSavegameData(string id, object dataClass)
        {
            SavegameEntry data;

            // Throws if savegameData is null; the Exists check above does not.
            if (savegameData.TryGetValue(id, out data))
            {
                JsonUtility.FromJsonOverwrite(data.content, dataClass);
            }
        }

        public void GetMetaData(int id, object dataClass)
        {
            savegameMetafileManager.GetMetaData(id, dataClass);
        }

        /// <summary>
        /// Writes a filled <see cref="savegameData"/> into a savegame under the given <paramref name="index"/>.
        /// </summary>
        /// <param name="index">The savegame slot id.</param>
        public void WriteSavegame(int index)
        {
            // Setting the slot writes the prefs first, so it changes even if the file write fails
            // later.
            currentSavegameId = index;
            WriteSavegame();
        }

        /// <summary>
        /// Writes a filled <see cref="savegameData"/> into a savegame under the <see cref="currentSavegameId"/>.
        /// </summary>
        public void WriteSavegame()
        {
            if (SavegameStartedSavingEvent != null)
                SavegameStartedSavingEvent();

            // Listeners push their data into savegameData here, and only then is it serialized.
            if (SavegameSaveEvent != null)
                SavegameSaveEvent();

            string json_saveGameData = JsonUtility.ToJson(new SerializableSavegameData(savegameData.Values), prettyPrint);
            string json_MetaGameData = savegameMetafileManager.CreateMetaData(currentSavegameId);

            // With &&, the metafile is written only after the data file succeeds.
            bool write_complete = SavegameUtils.WriteFile(SavegameUtils.GetSavegameFilePath(currentSavegameId), json_saveGameData)
                && SavegameUtils.WriteFile(SavegameUtils.GetSavegameMetafilePath(currentSavegameId), json_MetaGameData);
            // Refreshes the cache so the new slot's metadata becomes visible.
            if (write_complete)
                savegameMetafileManager.ReadAllMetafiles();

            if (SavegameFinishedSavingEvent != null)
                SavegameFinishedSavingEvent();
        }


        /// <summary>
        /// Loads the savegame at given <paramref name="index"/> into <see cref="savegameData"/>
        /// </summary>
        /// <param name="index">The savegame slot id.</param>
        public void LoadSavegame(int index)
        {
            currentSavegameId = index;
            LoadSavegame();
        }

        /// <summary>
        /// Loads the savegame at <see cref="currentSavegameId"/> into <see cref="savegameData"/>
        /// </summary>
        public void LoadSavegame()
        {
            if (SavegameStartedLoadingEvent != null)
                SavegameStartedLoadingEvent();

            string json;
            // If the file is missing or empty, the old data stays loaded and no load event fires.
            // The finished event fires in both cases.
            if (SavegameUtils.LoadFile(SavegameUtils.GetSavegameFilePath(currentSavegameId), out json))
            {
                SerializableSavegameData savegameData = JsonUtility.FromJson<SerializableSavegameData>(json);
                // A fresh dictionary replaces the old one. A duplicate id in the file makes Add
                // throw.
                this.savegameData = new Dictionary<string, SavegameEntry>();
                foreach (var entry in savegameData.Entries)
                {
                    this.savegameData.Add(entry.id, entry);
                }

                // Fires only after the whole dictionary is rebuilt, so listeners can read every
                // entry.
                if (SavegameLoadEvent != null)
                    SavegameLoadEvent();
            }
            if (SavegameFinishedLoadingEvent != null)
                SavegameFinishedLoadingEvent();
        }


        /// <summary>
        /// Deletes the savegame at given <paramref name="index"/>.
        /// </summary>
        /// <param name="index">The savegame slot id.</param>
        public void ClearSavegame(int index)
        {
            // Also makes this the current slot, so LastSavegameExists then reports false.
            currentSavegameId = index;
            ClearSavegame();
        }

        /// <summary>
        /// Deletes the savegame at <see cref="currentSavegameId"/>.
        /// </summary>
        public void ClearSavegame()
        {
            SavegameUtils.DeleteFile(SavegameUtils.GetSavegameFilePath(currentSavegameId));
            SavegameUtils.DeleteFile(SavegameUtils.GetSavegameMetafilePath(currentSavegameId));
        }

        /// <summary>
        /// Unloads the current savegame data.
        /// </summary>
        public void UnloadSavegameData()
        {
            // Listeners reset their state after the data is cleared.
            this.savegameData.Clear();
            if (UnloadSavegameDataEvent != null)
                UnloadSavegameDataEvent();
        }

        public bool SavegameExists(int index)
        {
            return SavegameUtils.IsSavegameExisting(index);
        }

        public bool LastSavegameExists()
        {
            return SavegameExists(currentSavegameId);
        }
    }
}
