/*
 * Visual-scripting building blocks over PlayerPrefsSystem, each pointing at one entry of the
 * PlayerPrefs database. Action parameters read a pref as bool, float, int or string, assigners
 * write a pref from another parameter, commands load or save the prefs, and conditions compare a
 * bool or float pref with a parameter. Every class keeps its own static PlayerPrefsSystem, fetched
 * from SystemManager on first use. The string getters let any typed pref feed string consumers.
 */
using UnityEngine;
using ZalveTec.Actions;
using ZalveTec.Databases;
using ZalveTec.Systems;
using ZalveTec.Utils;
using System;

namespace ZalveTec.Settings
{
    #region Action Parameters
    /// <summary>
    /// Reads the bool stored under the pref and also offers it as text, so it can fill string slots
    /// as well as bool slots.
    /// </summary>
    [CBActionParameterName("Bool PlayerPref")]
    public class BoolPlayerPrefActionParameter : CBActionParameter, CBComponent<PlayerPrefsSystem>, CBBoolActionParameter, CBStringActionParameter
    {
        [SerializeField]
        [CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private CBDatabaseRef pref;
        /// <summary>
        /// Static: one per class, shared by all instances, and set lazily on the first read.
        /// </summary>
        static PlayerPrefsSystem playerPrefsSystem;

        public void RegisterSystem(PlayerPrefsSystem System) {
            playerPrefsSystem = System;
        }

        /// <summary>
        /// Fetches the system lazily, so no setup call is needed before the first read.
        /// </summary>
        public bool GetBoolValue() {
            if (playerPrefsSystem == null) {
                RegisterSystem(SystemManager.GetSystem<PlayerPrefsSystem>());
            }
            return playerPrefsSystem.GetBool(pref);
        }

        public string GetStringValue() {
            // Goes through GetBoolValue so the lazy lookup still runs. bool.ToString yields "True"
            // or "False".
            return this.GetBoolValue().ToString();
        }

        /// <summary>
        /// Editor label for the parameter. A pref whose key name is volume prints
        /// PlayerPrefs/volume, while an unset reference or one not found in the database prints
        /// [empty].
        /// </summary>
        public override string ToStringDescription() {
            if (pref != null) {
                PlayerPrefsDatabaseEntry entry = CBDatabaseManager.GetDatabase<PlayerPrefsDatabase>().GetEntry(pref);
                if (entry != null) {
                    return "PlayerPrefs/" + entry.EntryKey.KeyName;
                }
            }
            return "[empty]";
        }
    }

    /// <summary>
    /// Float counterpart of the bool parameter: it reads the pref as a float and as text.
    /// </summary>
    [CBActionParameterName("Float PlayerPref")]
    public class FloatPlayerPrefActionParameter : CBActionParameter, CBComponent<PlayerPrefsSystem>, CBFloatActionParameter, CBStringActionParameter
    {
        [SerializeField]
        [CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private CBDatabaseRef pref;
        static PlayerPrefsSystem playerPrefsSystem;

        public void RegisterSystem(PlayerPrefsSystem System) {
            playerPrefsSystem = System;
        }

        public float GetFloatValue() {
            if (playerPrefsSystem == null) {
                RegisterSystem(SystemManager.GetSystem<PlayerPrefsSystem>());
            }
            return playerPrefsSystem.GetFloat(pref);
        }

        public string GetStringValue() {
            // float.ToString follows the current culture, so 0.5 may print as 0,5 on some
            // machines.
            return this.GetFloatValue().ToString();
        }

        public override string ToStringDescription() {
            if (pref != null) {
                PlayerPrefsDatabaseEntry entry = CBDatabaseManager.GetDatabase<PlayerPrefsDatabase>().GetEntry(pref);
                if (entry != null) {
                    return "PlayerPrefs/" + entry.EntryKey.KeyName;
                }
            }
            return "[empty]";
        }
    }

    /// <summary>
    /// The only parameter here that can also write: SetIntValue stores straight into the pref.
    /// </summary>
    [CBActionParameterName("Int PlayerPref")]
    public class IntPlayerPrefActionParameter : CBActionParameter, CBComponent<PlayerPrefsSystem>, CBIntActionParameter, CBStringActionParameter
    {
        [SerializeField]
        [CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private CBDatabaseRef pref;
        static PlayerPrefsSystem playerPrefsSystem;

        public void RegisterSystem(PlayerPrefsSystem System) {
            playerPrefsSystem = System;
        }

        public int GetIntValue() {
            if (playerPrefsSystem == null) {
                RegisterSystem(SystemManager.GetSystem<PlayerPrefsSystem>());
            }
            return playerPrefsSystem.GetInt(pref);
        }

        /// <summary>
        /// Repeats the lookup itself instead of calling GetIntValue, with the same result; a stored
        /// 42 becomes "42".
        /// </summary>
        public string GetStringValue() {
            if (playerPrefsSystem == null) {
                RegisterSystem(SystemManager.GetSystem<PlayerPrefsSystem>());
            }
            return playerPrefsSystem.GetInt(pref).ToString();
        }

        /// <summary>
        /// No range check: whatever int is passed is stored.
        /// </summary>
        public void SetIntValue(int value) {
            if (playerPrefsSystem == null) {
                RegisterSystem(SystemManager.GetSystem<PlayerPrefsSystem>());
            }
            playerPrefsSystem.SetInt(pref, value);
        }

        public override string ToStringDescription() {
            if (pref != null) {
                PlayerPrefsDatabaseEntry entry = CBDatabaseManager.GetDatabase<PlayerPrefsDatabase>().GetEntry(pref);
                if (entry != null) {
                    return "PlayerPrefs/" + entry.EntryKey.KeyName;
                }
            }
            return "[empty]";
        }
    }

    /// <summary>
    /// Offers only a string value, so it cannot fill bool, float or int slots.
    /// </summary>
    [CBActionParameterName("String PlayerPref")]
    public class StringPlayerPrefActionParameter : CBActionParameter, CBComponent<PlayerPrefsSystem>, CBStringActionParameter
    {
        [SerializeField]
        [CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private CBDatabaseRef pref;
        static PlayerPrefsSystem playerPrefsSystem;

        public void RegisterSystem(PlayerPrefsSystem System) {
            playerPrefsSystem = System;
        }

        public string GetStringValue() {
            if (playerPrefsSystem == null) {
                RegisterSystem(SystemManager.GetSystem<PlayerPrefsSystem>());
            }
            // Returns the stored string as is, with no conversion.
            return playerPrefsSystem.GetString(pref);
        }

        public override string ToStringDescription() {
            if (pref != null) {
                PlayerPrefsDatabaseEntry entry = CBDatabaseManager.GetDatabase<PlayerPrefsDatabase>().GetEntry(pref);
                if (entry != null) {
                    return "PlayerPrefs/" + entry.EntryKey.KeyName;
                }
            }
            return "[empty]";
        }
    }
    #endregion

    #region Assigners
    /// <summary>
    /// When executed, copies a bool from the setTo parameter into the pref.
    /// </summary>
    [CBAssignerName("Bool Pref")]
    public class BoolPlayerPrefAssigner : CBAssigner, CBComponent<PlayerPrefsSystem>
    {
        [SerializeField]
        [CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private CBDatabaseRef pref;

        [SerializeField]
        [CBBoolActionParameterAttribute]
        private CBActionParameter setTo;

        static PlayerPrefsSystem playerPrefsSystem;

        public void RegisterSystem(PlayerPrefsSystem System) {
            playerPrefsSystem = System;
        }

        public override void Execute() {
            // setTo is typed as the base parameter. If the chosen parameter cannot give a bool,
            // the cast yields null and Execute does nothing, without raising an error.
            CBBoolActionParameter set = setTo as CBBoolActionParameter;
            if (set != null) {
                // The system is fetched only once a write is certain to happen.
                if (playerPrefsSystem == null) {
                    RegisterSystem(SystemManager.GetSystem<PlayerPrefsSystem>());
                }
                // The parameter is read at execution time, so a pref-backed parameter copies
                // another pref's current value.
                playerPrefsSystem.SetBool(pref, set.GetBoolValue());
            }
        }
    }

    [CBAssignerName("Float Pref")]
    public class FloatPlayerPrefAssigner : CBAssigner, CBComponent<PlayerPrefsSystem>
    {
        [SerializeField]
        [CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private CBDatabaseRef pref;

        [SerializeField]
        [CBFloatActionParameterAttribute]
        private CBActionParameter setTo;

        static PlayerPrefsSystem playerPrefsSystem;

        public void RegisterSystem(PlayerPrefsSystem System) {
            playerPrefsSystem = System;
        }

        public override void Execute() {
            // Same silent skip when the parameter gives no float.
            CBFloatActionParameter set = setTo as CBFloatActionParameter;
            if (set != null) {
                if (playerPrefsSystem == null) {
                    RegisterSystem(SystemManager.GetSystem<PlayerPrefsSystem>());

                }
                playerPrefsSystem.SetFloat(pref, set.GetFloatValue());
            }
        }
    }

    [CBAssignerName("Int Pref")]
    public class IntPlayerPrefAssigner : CBAssigner, CBComponent<PlayerPrefsSystem>
    {
        [SerializeField]
        [CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private CBDatabaseRef pref;

        [SerializeField]
        [CBIntActionParameterAttribute]
        private CBActionParameter setTo;

        static PlayerPrefsSystem playerPrefsSystem;

        public void RegisterSystem(PlayerPrefsSystem System) {
            playerPrefsSystem = System;
        }

        public override void Execute() {
            // Same silent skip when the parameter gives no int. Values pass through unchanged.
            CBIntActionParameter set = setTo as CBIntActionParameter;
            if (set != null) {
                if (playerPrefsSystem == null) {
                    RegisterSystem(SystemManager.GetSystem<PlayerPrefsSystem>());
                }
                playerPrefsSystem.SetInt(pref, set.GetIntValue());
            }
        }
    }

    [CBAssignerName("String Pref")]
    public class StringPlayerPrefAssigner : CBAssigner, CBComponent<PlayerPrefsSystem>
    {
        [SerializeField]
        [CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private CBDatabaseRef pref;

        [SerializeField]
        [CBStringActionParameterAttribute]
        private CBActionParameter setTo;

        static PlayerPrefsSystem playerPrefsSystem;

        public void RegisterSystem(PlayerPrefsSystem System) {
            playerPrefsSystem = System;
        }

        public override void Execute() {
            // Any parameter with a string getter works, including the bool, float and int pref
            // parameters. For example, a bool pref holding true is stored as "True".
            CBStringActionParameter set = setTo as CBStringActionParameter;
            if (set != null) {
                if (playerPrefsSystem == null) {
                    RegisterSystem(SystemManager.GetSystem<PlayerPrefsSystem>());
                }
                playerPrefsSystem.SetString(pref, set.GetStringValue());
            }
        }
    }
    #endregion

    #region Commands
    /// <summary>
    /// Reloads the prefs through the system. There is no guard, so each execution loads again.
    /// </summary>
    [CBStatementMenuEntry("Settings/Load PlayerPrefs")]
    public class LoadPlayerPrefsCommand : CBCommand, CBComponent<PlayerPrefsSystem>
    {
        static PlayerPrefsSystem playerPrefsSystem;

        public void RegisterSystem(PlayerPrefsSystem System) {
            LoadPlayerPrefsCommand.playerPrefsSystem = System;
        }

        public override void ResolveReferences(UnityEngine.IExposedPropertyTable resolver) {
            //Do nothing.
        }

        public override void StartExecution() {
            if (playerPrefsSystem == null) {
                RegisterSystem(SystemManager.GetSystem<PlayerPrefsSystem>());
            }
            playerPrefsSystem.LoadPlayerPrefs();
        }

        /// <summary>
        /// Skipping still loads, since it just runs StartExecution.
        /// </summary>
        public override void SkipExecution() {
            StartExecution();
        }
    }

    /// <summary>
    /// Writes the prefs out through the system each time it runs, whether started or skipped.
    /// </summary>
    [CBStatementMenuEntry("Settings/Save PlayerPrefs")]
    public class SavePlayerPrefsCommand : CBCommand, CBComponent<PlayerPrefsSystem>
    {
        static PlayerPrefsSystem playerPrefsSystem;

        public void RegisterSystem(PlayerPrefsSystem System) {
            SavePlayerPrefsCommand.playerPrefsSystem = System;
        }

        public override void ResolveReferences(UnityEngine.IExposedPropertyTable resolver) {
            //Do nothing.
        }

        public override void StartExecution() {
            if (playerPrefsSystem == null) {
                RegisterSystem(SystemManager.GetSystem<PlayerPrefsSystem>());
            }
            playerPrefsSystem.SavePlayerPrefs();
        }

        public override void SkipExecution() {
            StartExecution();
        }
    }
    #endregion

    #region Conditions
    /// <summary>
    /// True only when the bool pref relates to the parameter as the chosen operator says, Equal or
    /// NotEqual.
    /// </summary>
    [CBConditionName("PlayerPrefs/Bool Pref")]
    public class BoolPlayerPrefCondition : CBCondition, CBComponent<PlayerPrefsSystem>
    {
        [SerializeField]
        [CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private CBDatabaseRef pref;

        [SerializeField]
        [CBBoolActionParameterAttribute]
        private CBActionParameter compareTo;

        [SerializeField]
        [CBEnumPopup(typeof(ComparisonOperatorsBoolEnum))]
        private ComparisonOperatorsBoolEnum comparison;

        static PlayerPrefsSystem playerPrefsSystem;

        public void RegisterSystem(PlayerPrefsSystem System) {
            playerPrefsSystem = System;
        }

        public override bool GetValue() {
            // Stays false when the parameter gives no bool or when the operator matches neither
            // case.
            bool result = false;
            CBBoolActionParameter compareTo = this.compareTo as CBBoolActionParameter;
            if (compareTo != null) {
                if (playerPrefsSystem == null) {
                    RegisterSystem(SystemManager.GetSystem<PlayerPrefsSystem>());
                }
                bool prefBool = playerPrefsSystem.GetBool(pref);
                bool compareBool = compareTo.GetBoolValue();
                // For example, with the pref true and the parameter false, Equal gives false and
                // NotEqual gives true.
                switch (comparison) {
                    case ComparisonOperatorsBoolEnum.Equal:
                        result = (prefBool == compareBool);
                        break;
                    case ComparisonOperatorsBoolEnum.NotEqual:
                        result = (prefBool != compareBool);
                        break;
                }

            }
            return result;
        }
    }

    /// <summary>
    /// Compares a float pref with a float parameter using the chosen operator.
    /// </summary>
    [CBConditionName("PlayerPrefs/Float Pref")]
    public class FloatPlayerPrefCondition : CBCondition, CBComponent<PlayerPrefsSystem>
    {
        [SerializeField]
        [CBDatabaseRefType(typeof(PlayerPrefsDatabase))]
        private CBDatabaseRef pref;

        [SerializeField]
        [CBFloatActionParameterAttribute]
        private CBActionParameter compareTo;

        [SerializeField]
        [CBEnumPopup(typeof(ComparisonOperatorsEnum))]
        ComparisonOperatorsEnum comparisonOperator;

        static PlayerPrefsSystem playerPrefsSystem;

        public void RegisterSystem(PlayerPrefsSystem System) {
            playerPrefsSystem = System;
        }

        public override bool GetValue() {
            // Stays false when the parameter gives no float.
            bool result = false;
            CBFloatActionParameter compareTo = this.compareTo as CBFloatActionParameter;
            if (compareTo != null) {
                if (playerPrefsSystem == null) {
                    RegisterSystem(SystemManager.GetSystem<PlayerPrefsSystem>());
                }

                float prefFloat = playerPrefsSystem.GetFloat(pref);
                float compareFloat = compareTo.GetFloatValue();
                // The pref value is passed first and the parameter second. How the operator is
                // applied is left to Float.Compare.
                result = Float.Compare(prefFloat, compareFloat, comparisonOperator);
            }
            return result;
        }
    }
    #endregion
}
