/*
 * A command that either gives fadeMode to LarryFadeSystem or, when clearFadeMode is true, restores
 * the system's default mode. Skipping the command applies the same change.
 */
using UnityEngine;

using ZalveTec.Systems;
using ZalveTec.Databases;
using ZalveTec.Localisation;
using ZalveTec.Actions;

namespace ZalveTec.Larry
{
    [CBStatementMenuEntry("Global/Camera/Set Fade Mode")]
    public class SetFadeModeCommand : CBCommand, CBComponent<LarryFadeSystem>
    {
        [SerializeField] LarryFadeModeEnum fadeMode;
        [SerializeField] bool clearFadeMode;

        static LarryFadeSystem larryFadeSystem;

        public void RegisterSystem(LarryFadeSystem larryFadeSystem) { SetFadeModeCommand.larryFadeSystem = larryFadeSystem; }

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }

        public override void StartExecution()
        {
            bool clearValue = true;

            // The system is fetched on first execution and then shared through the static field by
            // every instance.
            if (larryFadeSystem == null) RegisterSystem(SystemManager.GetSystem<LarryFadeSystem>());

            // With clearValue true, this branch is taken for clearFadeMode false, and the else-if
            // takes every other case.
            if (clearFadeMode == !clearValue)
            {
                larryFadeSystem.SetFadeMode(fadeMode);
            }
            else if (clearFadeMode == clearValue)
            {
                larryFadeSystem.SetDefaultFadeMode();
            }
        }

        public override void SkipExecution()
        {
            // The fade mode therefore ends in the same state whether the command runs or is
            // skipped.
            StartExecution();
        }
    }
}
