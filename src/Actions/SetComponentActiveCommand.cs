/*
 * A statement that enables or disables a component through an ExposedComponentRef, which
 * ResolveReferences resolves before use. Run and skip both apply the same activeState, so skipping
 * leaves the same end state.
 */
using ZalveTec.References;
using UnityEngine;

namespace ZalveTec.Actions
{
    [CBStatementTooltip("Activates or Deactivates the referenced Component.", "May be slow. Use other Commands, if possible.")]
    [CBStatementMenuEntry("Component/Set Component Active")]
    public class SetComponentActiveCommand : CBCommand
    {
        [SerializeField]
        public ExposedComponentRef componentRef;
        [SerializeField]
        private bool activeState;

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            componentRef.ResolveReferences(resolver);
        }

        public override void StartExecution()
        {
            componentRef.SetActiveState(activeState);
        }

        public override void SkipExecution()
        {
            componentRef.SetActiveState(activeState);
        }
    }
}
