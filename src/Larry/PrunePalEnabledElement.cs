/*
 * Expression node that outputs whether Prune Pal is enabled. Initialize subscribes to the system's
 * PrunePalEnabledEvent and DeInitialize removes that subscription. While subscribed, each event
 * flags the owning expression as dirty. GetValue always reads the system's current state rather
 * than any cached value.
 */
using ZalveTec.Expressions;
using ZalveTec.Nodes;
using ZalveTec.Systems;
using ZalveTec.Utils;

namespace ZalveTec.Larry
{
    [CBExpressionMenuEntry("Larry/PrunePal Enabled")]
    public class PrunePalEnabledElement : CBBoolElement, CBComponent<PrunePalSystem>
    {
        private static PrunePalSystem prunePalSystem;

        public void RegisterSystem(PrunePalSystem prunePalSystem)
        {
            PrunePalEnabledElement.prunePalSystem = prunePalSystem;
        }

        public override void Initialize()
        {
            if (prunePalSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<PrunePalSystem>());
            }

            prunePalSystem.PrunePalEnabledEvent +=
                onPrunePalEnabledEvent;
        }


        public override void DeInitialize()
        {
            if (prunePalSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<PrunePalSystem>());
            }

            prunePalSystem.PrunePalEnabledEvent -=
                onPrunePalEnabledEvent;
        }

        public override bool GetValue()
        {
            if (prunePalSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<PrunePalSystem>());
            }

            return prunePalSystem.GetEnabledState();
        }

        [CBNodeOutput]
        public CBBoolElement Output()
        {
            // The node's output is the element itself.
            return this;
        }

        private void onPrunePalEnabledEvent(EnableStateEnum state)
        {
            // The state argument is ignored. PrunePalEnabledEvent is raised only when the unlock
            // flag is first set, so a change in the Pi system state alone, which GetValue also
            // reads, does not reach this handler.
            expr.SetExpressionDirty();
        }
    }
}
