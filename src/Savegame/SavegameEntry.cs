/*
 * One keyed savegame record whose data is stored as JSON text.
 */
using UnityEngine;
using ZalveTec.Systems;

namespace ZalveTec.Savegame
{
    [System.Serializable]
    public class SavegameEntry
    {
        public string id;
        public string content;
    }
}
