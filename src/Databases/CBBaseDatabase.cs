/*
 * An abstract database with string-key lookup, key listing, an initialization step and a save
 * hook.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.Databases
{
    public abstract class CBBaseDatabase : ScriptableObject
    {
        public abstract DatabaseEntry GetEntry(string guid);
        
        public abstract List<string> GetKeys();

        public virtual void Initialize() { }

        public virtual void OnSave() { }
    }
}
