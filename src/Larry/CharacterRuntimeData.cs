/*
 * Serializable per-character state that can change during play: outfit, emotion, stance, inventory
 * and where the character stands. The constructor seeds it from the database entry's defaults,
 * with empty emotion and stance. It starts in named screen-position mode rather than free aligned
 * mode.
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
    public class CharacterRuntimeData {
        public string outfitId;

        public string emotionId;
        public string stanceId;
        public string inventoryId;

        public string screenId;
        public string screenPositionId;
        /// <summary>
        /// When true, alignedPosition is used instead of screenPositionId to place the character.
        /// </summary>
        public bool useAlignedPosition;
        public AlignedPosition alignedPosition;

        public CharacterRuntimeData(CharactersDatabaseEntry entry) {
            outfitId = entry.GetDefaultOutfit().KeyId;
            emotionId = string.Empty;
            stanceId = string.Empty;

            inventoryId = entry.GetInventory().KeyId;

            var pos = entry.GetPosition();
            screenId = pos.ScreenRef.KeyId;
            screenPositionId = pos.PositionName;
            useAlignedPosition = false;
            alignedPosition = new AlignedPosition();
        }
    }
}
