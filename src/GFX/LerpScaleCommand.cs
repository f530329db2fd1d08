/*
 * Eases a transform's local scale from its value at the first step to targetScale over duration
 * seconds. StartExecution applies the scale at once when duration is zero or less. Otherwise it
 * creates an iterator that UpdateCommand advances one step per call. The iterator sets isDone
 * after the step that reaches duration, and IsDone reads that flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZalveTec.Utils;
using ZalveTec.Actions;

namespace ZalveTec.GFX
{
    [CBStatementMenuEntry("Transform/Lerp Scale")]
    public class LerpScaleCommand : CBCommand
    {
        [SerializeField]
        public Transform transformRef;
        [SerializeField]
        public Vector3 targetScale;
        [SerializeField]
        public float duration = 0;
        [SerializeField]
        public Easing.Type easingType;

        public bool wait;
        bool isDone;
        IEnumerator operation;
        

        public LerpScaleCommand() { }

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }

        public override bool Wait()
        {
            return wait;
        }

        public override bool IsDone()
        {
            bool ret = true;
            // The command counts as done at once if no transform is set; without wait it runs on
            // beside the following statements.
            return transformRef == null || isDone == ret;
        }

        public override void StartExecution()
        {
            // Both are cleared so that the command can be started again.
            isDone = false;
            operation = null;
            if (transformRef != null)
            {
                if (duration <= 0)
                {
                    transformRef.localScale = targetScale;
                    isDone = true;
                }
                else
                {
                    operation = lerp();
                }
            }
        }

        public override void UpdateCommand()
        {
            // One step of the lerp a frame.
            if (operation != null)
            {
                operation.MoveNext();
            }
        }

        /// <summary>
        /// LerpUnclamped lets easings overshoot the target scale. UpdateCommand steps it.
        /// </summary>
        IEnumerator lerp()
        {
            float t = 0;
            // Iterator bodies run lazily, so the starting scale is read on the first UpdateCommand
            // and not in StartExecution.
            Vector3 initialScale = transformRef.localScale;

            while (isDone == false)
            {
                t += Time.deltaTime;
                // The fraction is not clamped here. For example, duration 0.5 and three 0.2 s
                // frames pass 0.4, 0.8 and then 1.2.
                transformRef.localScale = Vector3.LerpUnclamped(initialScale, targetScale, Easing.EvalEasing(easingType, 0, 1, t / duration));
                // The flag is set after the write, so the last frame still applies its scale, and
                // the next MoveNext leaves the loop.
                isDone = t >= duration;
                yield return null;
            }
        }
    }
}
