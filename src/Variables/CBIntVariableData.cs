/*
 * Asset holding an int default value and a unique savegame id; VariableSystem keys runtime and
 * saved values by that id.
 */
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Variables
{
    public class CBIntVariableData : ScriptableObject
    {
        [SerializeField]
        [UniqueIdentifier]
        private string savegameId;

        [SerializeField]
        private int value;

        public string SavegameID { get { return savegameId; } }

        public int GetValue()
        {
            return value;
        }
    }
}
