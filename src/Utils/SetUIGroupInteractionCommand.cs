/*
 * Turns a CanvasGroup's input on or off as a command step: the Enable state sets both interactable
 * and blocksRaycasts to true, and any other state sets both to false. Skipping applies the same
 * change, so the outcome matches a normal run.
 */
using ZalveTec.Actions;
using UnityEngine;
using UnityEngine.UI;

namespace ZalveTec.Utils
{
    [CBStatementMenuEntry("Global/UI/Set UI Group Interaction")]
    public class SetUIGroupInteractionCommand : CBCommand
    {
        [SerializeField]
        ExposedReference<CanvasGroup> canvasGroup;
        CanvasGroup resolvedCanvasGroup;
        [SerializeField]
        public EnableStateEnum state;


        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            resolvedCanvasGroup = canvasGroup.Resolve(resolver);
        }

        public override void StartExecution()
        {
            resolvedCanvasGroup.interactable = state == EnableStateEnum.Enable;
            resolvedCanvasGroup.blocksRaycasts = state == EnableStateEnum.Enable;
        }

        public override void SkipExecution()
        {
            StartExecution();
        }
    }
}
