/*
 * Script command that unlocks the Prune Pal feature through PrunePalSystem.EnablePrunePal,
 * resolving the system through SystemManager on first use.
 */
using ZalveTec.Actions;
using ZalveTec.Systems;
using UnityEngine;

namespace ZalveTec.Larry
{
    [CBStatementMenuEntry("Prune Pal/Enable PrunePal")]
    public class EnablePrunePalCommand : CBCommand, CBComponent<PrunePalSystem>
    {
        private static PrunePalSystem prunePalSystem;

        public void RegisterSystem(PrunePalSystem prunePalSystem)
        {
            EnablePrunePalCommand.prunePalSystem = prunePalSystem;
        }

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }

        public override void StartExecution()
        {
            if (prunePalSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<PrunePalSystem>());
            }

            prunePalSystem.EnablePrunePal();
        }

        public override void SkipExecution()
        {
            // Skipping performs the same unlock, so the flag ends up set either way; once it is
            // set, PrunePalSystem makes repeated calls do nothing.
            StartExecution();
        }
    }
}
