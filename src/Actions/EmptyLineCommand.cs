/*
 * A statement that shows as a blank line inside an action; it overrides only ResolveReferences and
 * has nothing to resolve.
 */
using UnityEngine;

namespace ZalveTec.Actions
{
    [CBStatementTooltip("Displays an empty line.","Can be used for extra formatting within CBActions.")]
    [CBStatementMenuEntry("Empty Line")]
    public class EmptyLineCommand : CBCommand
    {
        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }
    }
}
