/*
 * Rotates a resolved transform from its rotation at start toward a resolved target's rotation,
 * over duration seconds of frame time. ResolveReferences fills both transforms that the other
 * methods read, so it has to run first. StartExecution records the starting rotation and resets
 * the timer. Each UpdateCommand advances the timer and writes the eased blend.
 */
using UnityEngine;
using UnityEngine.Playables;
using ZalveTec.Utils;

namespace ZalveTec.Actions
{
    [CBStatementMenuEntry("Transform/Lerp Rotation")]
    public class LerpRotationCommand : CBCommand
    {
        [SerializeField]
        ExposedReference<Transform> transformRef;
        Transform resolvedTransformRef;
        [SerializeField]
        public ExposedReference<Transform> target;
        Transform resolvedTarget;
        [SerializeField]
        float duration = 0;
        [SerializeField]
        Easing.Type easingType;

        Quaternion initialRotation;
        float timer = 0;

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            resolvedTransformRef = transformRef.Resolve(resolver);
            resolvedTarget = target.Resolve(resolver);
        }

        public override void StartExecution()
        {
            initialRotation = resolvedTransformRef.rotation;
            timer = 0;

            // A zero duration becomes one second so that timer / duration stays finite. The field
            // keeps the new value for later runs.
            if (duration == 0)
            {
                duration = 1;
            }
        }

        public override bool IsDone()
        {
            return timer >= duration;
            
        }

        public override void UpdateCommand()
        {
            timer += Time.deltaTime;
            float t = Easing.EvalEasing(easingType, timer / duration);

            // The target's rotation is read every frame, so a target that moves is followed. For
            // example, duration 2 and timer 1 pass 0.5 to the easing.
            resolvedTransformRef.rotation = Quaternion.Lerp(initialRotation, resolvedTarget.rotation, t);
        }
    }
}
