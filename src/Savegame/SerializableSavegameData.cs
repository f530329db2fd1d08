/*
 * Wraps savegame entries in a list so JsonUtility can serialize them as one top-level object and
 * read them back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace ZalveTec.Savegame
{
    [Serializable]
    public class SerializableSavegameData
    {
        public List<SavegameEntry> Entries;

        public SerializableSavegameData(IEnumerable<SavegameEntry> savegameData)
        {
            Entries = new List<SavegameEntry>(savegameData);
        }
    }
}
