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
            // The command counts as done at once if no transform is set or if it does not wait.
            return transformRef == null || wait == false || isDone == ret;
        }

        public override void StartExecution()
        {
            isDone = false;
            if (transformRef != null)
            {
                // A duration of 0 or less snaps the scale straight to the target.
                if (duration <= 0)
                {
                    transformRef.localScale = targetScale;
                }
            }
        }

        /// <summary>
        /// LerpUnclamped lets easings overshoot the target scale. Nothing shown here starts this
        /// coroutine.
        /// </summary>
        IEnumerator lerp()
        {
            float t = 0;
            Vector3 initialScale = transformRef.localScale;

            while (isDone == false)
            {
                t += Time.deltaTime;
                transformRef.localScale = Vector3.LerpUnclamped(initialScale, targetScale, Easing.EvalEasing(easingType, 0, 1, t / duration));
                isDone = t >= duration;
                yield return null;
            }
        }
    }
}
