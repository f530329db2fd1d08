/*
 * A statement that ends the application through Application.Quit when run; it has nothing to
 * resolve and no skip handling of its own.
 */
using UnityEngine;

namespace ZalveTec.Actions
{
    [CBStatementTooltip("Quits the Application", "Uses Unity's Application.Quit() internally.")]
    [CBStatementMenuEntry("Application/Quit")]
    public class QuitApplicationCommand : CBCommand
    {
        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }

        public override void StartExecution()
        {
            Application.Quit();
        }
    }
}
