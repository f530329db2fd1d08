/*
 * Asset holding a bool default value and a unique savegame id; VariableSystem keys runtime and
 * saved values by that id.
 */
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Variables
{
    public class CBBoolVariableData : ScriptableObject
    {
        [SerializeField]
        [UniqueIdentifier]
        private string savegameId;

        [SerializeField]
        private bool value;

        public string SavegameID { get { return savegameId; } }

        public bool GetValue()
        {
            return value;
        }
    }
}
