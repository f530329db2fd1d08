/*
 * Starts shaking on a resolved ShakeTransformComponent with the configured magnitude and
 * frequency. ResolveReferences must run before StartExecution. SkipExecution is overridden with an
 * empty body, so a skipped statement starts no shaking.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using Object = UnityEngine.Object;
using ZalveTec.Actions;


namespace ZalveTec.GFX
{
    [CBStatementMenuEntry("Transform/Start Shaking")]
    public class StartShakingCommand : CBCommand
    {
        [SerializeField]
        private ExposedReference<ShakeTransformComponent> ShakeTransformComponent;
        private ShakeTransformComponent resolvedShakeTransformComponent;
        [SerializeField]
        private float magnitude = 2.0f;
        [SerializeField]
        private float frequency = 10.0f;
        public StartShakingCommand() { }

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            resolvedShakeTransformComponent = ShakeTransformComponent.Resolve(resolver);
        }

        public override void StartExecution()
        {
            // Both values are passed on unchanged to the component.
            resolvedShakeTransformComponent.StartShaking(magnitude, frequency);
        }

        public override void SkipExecution()
        {

        }
    }
}
