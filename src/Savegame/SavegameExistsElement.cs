/*
 * Expression node telling whether a given savegame slot exists, with the slot number read from a
 * connected integer input node each time it is evaluated.
 */
using ZalveTec.Expressions;
using UnityEngine;
using ZalveTec.Systems;
using ZalveTec.Nodes;

namespace ZalveTec.Savegame
{
    [CBExpressionMenuEntry("Savegame/Savegame Exists")]
    public class SavegameExistsElement : CBBoolElement, CBComponent<SavegameSystem>
    {

        [SerializeField]
        [CBNodeInput]
        CBIntElement slotId;

        static SavegameSystem savegameSystem;

        public void RegisterSystem(SavegameSystem savegameSystem)
        {
            SavegameExistsElement.savegameSystem = savegameSystem;
        }

        [CBNodeOutput]
        public CBBoolElement Output()
        {
            return this;
        }

        public override bool GetValue()
        {
            if (savegameSystem == null)
                RegisterSystem(SystemManager.GetSystem<SavegameSystem>());

            // Without a connected slot input the result is false; otherwise both the savegame file
            // and the metafile of that slot must exist.
            if (slotId != null)
                return savegameSystem.SavegameExists(slotId.GetValue());

            return false;
        }
    }
}
