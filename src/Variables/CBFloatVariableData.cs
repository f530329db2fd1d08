/*
 * Asset holding a float default value and a unique savegame id; VariableSystem keys runtime and
 * saved values by that id.
 */
using ZalveTec.Utils;
using UnityEngine;

namespace ZalveTec.Variables
{
    public class CBFloatVariableData : ScriptableObject
    {
        [SerializeField]
        [UniqueIdentifier]
        private string savegameId;

        [SerializeField]
        private float value;

        public string SavegameID { get { return savegameId; } }

        public float GetValue()
        {
            return value;
        }
    }
}
