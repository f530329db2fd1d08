/*
 * Holds the runtime values of bool, float and int variable assets, keyed by each asset's savegame
 * id, and keeps them in step with the savegame system. A value is created lazily on the first
 * Evaluate from the asset's default, then read over from the savegame if it has an entry for that
 * id. Set writes into the same caches and raises VariableChangedEvent. On save every cached value
 * is written back, and on load or unload the caches are emptied so later reads start over from the
 * asset and the savegame.
 */
using System.Collections.Generic;
using ZalveTec.Savegame;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Variables
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(SystemManager))]
    public class VariableSystem : CBSystem
    {
        #region Dependencies
        /// <summary>
        /// Must be assigned in the inspector; OnEnable subscribes to its events directly.
        /// </summary>
        [HeaderAttribute("System dependencies")]
        [SerializeField]
        private SavegameSystem savegameSystem;
        #endregion

        /// <summary>
        /// There is one cache per type, so the same id used by assets of two types yields separate
        /// entries.
        /// </summary>
        private Dictionary<string, CBBoolVariableSavegameEntry> boolVariables;
        private Dictionary<string, CBFloatVariableSavegameEntry> floatVariables;
        private Dictionary<string, CBIntVariableSavegameEntry> intVariables;

        public delegate void VariableChangedDelegate(string guid);
        public event VariableChangedDelegate VariableChangedEvent;

        #region MonoBehaviour
        void Awake()
        {
            boolVariables = new Dictionary<string, CBBoolVariableSavegameEntry>();
            floatVariables = new Dictionary<string, CBFloatVariableSavegameEntry>();
            intVariables = new Dictionary<string, CBIntVariableSavegameEntry>();
        }

        /// <summary>
        /// Subscribes, then clears the caches as a load would, so a re-enabled system rereads
        /// values rather than reusing earlier ones.
        /// </summary>
        void OnEnable()
        {
            registerSavegameEventCallbacks();
            onLoadSavegame();
        }

        void OnDestroy()
        {
            deregisterSavegameEventCallbacks();
        }
        #endregion

        #region ZalveTec System
        private void registerSavegameEventCallbacks()
        {
            savegameSystem.SavegameLoadEvent += onLoadSavegame;
            savegameSystem.SavegameSaveEvent += onSaveSavegame;
            savegameSystem.UnloadSavegameDataEvent += onUnloadSavegameData;
        }

        private void deregisterSavegameEventCallbacks()
        {
            savegameSystem.SavegameLoadEvent -= onLoadSavegame;
            savegameSystem.SavegameSaveEvent -= onSaveSavegame;
            savegameSystem.UnloadSavegameDataEvent -= onUnloadSavegameData;
        }

        private void clearDictionaries()
        {
            boolVariables.Clear();
            floatVariables.Clear();
            intVariables.Clear();
        }

        private void onLoadSavegame()
        {
            clearDictionaries();
        }

        private void onUnloadSavegameData()
        {
            clearDictionaries();
        }

        /// <summary>
        /// Writes only values read or set since the last load or unload, passing each cached entry
        /// under its savegame id.
        /// </summary>
        private void onSaveSavegame()
        {
            // Update savegame entries
            foreach (KeyValuePair<string, CBBoolVariableSavegameEntry> entry in boolVariables)
            {
                savegameSystem.UpdateSavegameData(entry.Key, entry.Value);
            }

            foreach (KeyValuePair<string, CBFloatVariableSavegameEntry> entry in floatVariables)
            {
                savegameSystem.UpdateSavegameData(entry.Key, entry.Value);
            }

            foreach (KeyValuePair<string, CBIntVariableSavegameEntry> entry in intVariables)
            {
                savegameSystem.UpdateSavegameData(entry.Key, entry.Value);
            }
        }

        #endregion

        public bool Evaluate(CBBoolVariableData data)
        {
            // On first use the asset default is the starting value; a bool asset whose default is
            // true reads true unless the savegame holds that id.
            if (!boolVariables.ContainsKey(data.SavegameID))
            {
                CBBoolVariableSavegameEntry entry = new CBBoolVariableSavegameEntry();
                entry.Value = data.GetValue();
                // Added before GetSavegameData receives the same entry object, so whatever that
                // call writes into it is what the return line reads.
                boolVariables.Add(data.SavegameID, entry);

                // Get values from existing savegamedata
                if (savegameSystem.SavegameEntryExists(data.SavegameID))
                {
                    savegameSystem.GetSavegameData(data.SavegameID, entry);
                }
            }

            return boolVariables[data.SavegameID].Value;
        }

        /// <summary>
        /// Same lazy path as the bool overload, using its own float cache; a default of 2.5 yields
        /// 2.5 unless saved data exists.
        /// </summary>
        public float Evaluate(CBFloatVariableData data)
        {
            if (!floatVariables.ContainsKey(data.SavegameID))
            {
                CBFloatVariableSavegameEntry entry = new CBFloatVariableSavegameEntry();
                entry.Value = data.GetValue();
                floatVariables.Add(data.SavegameID, entry);

                // Get values from existing savegamedata
                if (savegameSystem.SavegameEntryExists(data.SavegameID))
                {
                    savegameSystem.GetSavegameData(data.SavegameID, entry);
                }
            }

            return floatVariables[data.SavegameID].Value;
        }

        /// <summary>
        /// Same lazy path as the bool overload, using the int cache.
        /// </summary>
        public int Evaluate(CBIntVariableData data)
        {
            if (!intVariables.ContainsKey(data.SavegameID))
            {
                CBIntVariableSavegameEntry entry = new CBIntVariableSavegameEntry();
                entry.Value = data.GetValue();
                intVariables.Add(data.SavegameID, entry);

                // Get values from existing savegamedata
                if (savegameSystem.SavegameEntryExists(data.SavegameID))
                {
                    savegameSystem.GetSavegameData(data.SavegameID, entry);
                }
            }

            return intVariables[data.SavegameID].Value;
        }

        public void Set(CBBoolVariableData data, bool value)
        {
            // An uncached id gets a fresh entry holding the new value, with no savegame lookup.
            if (!boolVariables.ContainsKey(data.SavegameID))
            {
                boolVariables.Add(data.SavegameID, new CBBoolVariableSavegameEntry(value));
            }
            else
            {
                boolVariables[data.SavegameID].Value = value;
            }

            // Fires on every call, even when the value is unchanged.
            fireVariableChangedEvent(data.SavegameID);
        }

        /// <summary>
        /// Same as the bool overload, using the float cache.
        /// </summary>
        public void Set(CBFloatVariableData data, float value)
        {
            if (!floatVariables.ContainsKey(data.SavegameID))
            {
                floatVariables.Add(data.SavegameID, new CBFloatVariableSavegameEntry(value));
            }
            else
            {
                floatVariables[data.SavegameID].Value = value;
            }

            fireVariableChangedEvent(data.SavegameID);
        }

        /// <summary>
        /// Same as the bool overload, using the int cache.
        /// </summary>
        public void Set(CBIntVariableData data, int value)
        {
            if (!intVariables.ContainsKey(data.SavegameID))
            {
                intVariables.Add(data.SavegameID, new CBIntVariableSavegameEntry(value));
            }
            else
            {
                intVariables[data.SavegameID].Value = value;
            }

            fireVariableChangedEvent(data.SavegameID);
        }

        /// <summary>
        /// Listeners receive the savegame id of the variable that was set.
        /// </summary>
        private void fireVariableChangedEvent(string guid)
        {
            if (VariableChangedEvent != null)
            {
                VariableChangedEvent(guid);
            }
        }
    }
}
