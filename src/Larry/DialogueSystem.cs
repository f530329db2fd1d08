/*
 * Relays dialogue start and end to whoever subscribes. StartDialogue and EndDialogue only raise
 * their events, passing the DialogueContext on start, and the class keeps no dialogue state of its
 * own.
 */
using UnityEngine;

using ZalveTec.Systems;

namespace ZalveTec.Larry
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(SystemManager))]
    public class DialogueSystem : CBSystem
    {
        public event StartDialogueDelegate StartDialogueEvent;
        public event EndDialogueDelegate EndDialogueEvent;

        public delegate void StartDialogueDelegate(DialogueContext context);
        public delegate void EndDialogueDelegate();

        public void StartDialogue(DialogueContext context)
        {
            throwStartDialogueEvent(context);
        }

        public void EndDialogue()
        {
            throwEndDialogueEvent();
        }

        #region Callbacks
        void throwStartDialogueEvent(DialogueContext context)
        {
            // With no subscribers the event field is null, and this check stops a call with nobody
            // listening from throwing.
            if (StartDialogueEvent != null)
            {
                StartDialogueEvent.Invoke(context);
            }
        }

        void throwEndDialogueEvent()
        {
            if (EndDialogueEvent != null)
            {
                EndDialogueEvent.Invoke();
            }
        }
        #endregion
    }
}
