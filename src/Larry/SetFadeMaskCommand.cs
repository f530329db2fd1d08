/*
 * A command that either gives fadeMask to LarryFadeSystem or, when clearFadeMask is true, restores
 * the system's default mask. Skipping the command applies the same change.
 */
using UnityEngine;

using ZalveTec.Systems;
using ZalveTec.Databases;
using ZalveTec.Localisation;
using ZalveTec.Actions;

namespace ZalveTec.Larry
{
    [CBStatementMenuEntry("Global/Camera/Set Fade Mask")]
    public class SetFadeMaskCommand : CBCommand, CBComponent<LarryFadeSystem>
    {
        [SerializeField] Texture fadeMask;
        [SerializeField] bool clearFadeMask;

        static LarryFadeSystem larryFadeSystem;

        public void RegisterSystem(LarryFadeSystem larryFadeSystem) { SetFadeMaskCommand.larryFadeSystem = larryFadeSystem; }

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }

        public override void StartExecution()
        {
            bool clearValue = true;

            // The system is fetched on first execution and then kept in the static field for every
            // instance.
            if (larryFadeSystem == null) RegisterSystem(SystemManager.GetSystem<LarryFadeSystem>());

            // clearValue is true, so this branch runs when clearFadeMask is false, and the else-if
            // covers every other case.
            if (clearFadeMask == !clearValue)
            {
                larryFadeSystem.SetFadeMask(fadeMask);
            }
            else if (clearFadeMask == clearValue)
            {
                larryFadeSystem.SetDefaultFadeMask();
            }
        }

        public override void SkipExecution()
        {
            // The mask therefore ends in the same state whether the command runs or is skipped.
            StartExecution();
        }
    }
}
