using System;
using UnityEngine;
using UnityEngine.Playables;
using Object = UnityEngine.Object;
using ZalveTec.Actions;


namespace ZalveTec.GFX
{
    [CBStatementMenuEntry("Transform/Stop Shaking")]
    public class StopShakingCommand : CBCommand
    {
        [SerializeField]
        private ExposedReference<ShakeTransformComponent> ShakeTransformComponent;
        private ShakeTransformComponent resolvedShakeTransformComponent;

        public StopShakingCommand() { }

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            resolvedShakeTransformComponent = ShakeTransformComponent.Resolve(resolver);
        }

        public override void StartExecution()
        {
            resolvedShakeTransformComponent.StopShaking();
        }

        /// <summary>
        /// Skipping leaves any current shake running.
        /// </summary>
        public override void SkipExecution()
        {

        }
    }
}
