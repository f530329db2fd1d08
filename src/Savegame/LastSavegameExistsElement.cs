/*
 * Expression node yielding whether the slot last recorded as current in player prefs has both its
 * savegame file and metafile on disk; the system reference is static, shared by all instances and
 * looked up on first evaluation.
 */
using ZalveTec.Expressions;
using ZalveTec.Systems;
using ZalveTec.Nodes;

namespace ZalveTec.Savegame
{
    [CBExpressionMenuEntry("Savegame/Last Savegame Exists")]
    public class LastSavegameExistsElement : CBBoolElement, CBComponent<SavegameSystem>
    {

        static SavegameSystem savegameSystem;

        public void RegisterSystem(SavegameSystem savegameSystem)
        {
            LastSavegameExistsElement.savegameSystem = savegameSystem;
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

            return savegameSystem.LastSavegameExists();
        }

    }
}
