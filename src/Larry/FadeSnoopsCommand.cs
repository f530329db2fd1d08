/*
 * A statement-menu command that shows or hides every snoop marker at once through the snoop
 * system, chosen by the serialized state. The system reference is static and shared by all
 * instances of the command. It is fetched from the system manager on first execution unless
 * RegisterSystem supplied it earlier.
 */
using ZalveTec.Actions;
using ZalveTec.Systems;
using ZalveTec.Utils;
using UnityEngine;
using UnityEngine.Playables;

namespace ZalveTec.Larry
{
    [CBStatementMenuEntry("Snoops/Fade Snoops")]
    public class FadeSnoopsCommand : CBCommand, CBComponent<SnoopSystem>
    {
        [SerializeField] private VisibilityStateEnum state;

        private static SnoopSystem snoopSystem;

        public void RegisterSystem(SnoopSystem snoopSystem)
        {
            FadeSnoopsCommand.snoopSystem = snoopSystem;
        }

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            // NOP
        }

        public override void StartExecution()
        {
            if (snoopSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<SnoopSystem>());
            }

            // Enum values other than Show and Hide do nothing.
            switch (state)
            {
                case VisibilityStateEnum.Show:
                    snoopSystem.EnableSnoops();
                    break;
                case VisibilityStateEnum.Hide:
                    snoopSystem.DisableSnoops();
                    break;
            }
        }
    }
}
