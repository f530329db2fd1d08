/*
 * Serializable record of the main character's id and whether one has been set.
 */
using System;

using UnityEngine;

using ZalveTec.Databases;
using ZalveTec.Nodes;
using ZalveTec.Expressions;
using ZalveTec.Systems;
using ZalveTec.AI;


namespace ZalveTec.Larry {
    [Serializable]
    public class CharacterSystemRuntimeData {
        public bool mainCharacterActive;
        public string mainCharacterId;
    }
}
