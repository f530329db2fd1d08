/*
 * Spins a resolved transform around one of its starting axes at speed degrees per second until the
 * total turn reaches distance. ResolveReferences must run before StartExecution. StartExecution
 * loads the remaining distance, records the starting rotation and calls SetAxis to pick the axis
 * vector. Each UpdateCommand then turns by one frame's angle and subtracts it from the remaining
 * distance.
 */
using UnityEngine;
using ZalveTec.Utils;

namespace ZalveTec.Actions
{
    [CBStatementMenuEntry("Transform/Rotate")]
    public class RotateCommand : CBCommand
    {

        [SerializeField]
        private ExposedReference<Transform> targetTransform;
        Transform resolvedTargetTransform;
        [SerializeField]
        private AxisNameEnum axis = AxisNameEnum.Z;
        [SerializeField]
        private float speed = 1;

        [SerializeField]
        private float distance;
        /// <summary>
        /// Degrees still to turn. IsDone reports done at zero or below, so a distance of zero or
        /// less ends the command at once.
        /// </summary>
        private float currentDistance;

        private Vector3 rotV;
        private Quaternion initialRotation;
        #region constructors, initialization method

        public RotateCommand() { }
        #endregion

        #region overridden methods

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
            resolvedTargetTransform = targetTransform.Resolve(resolver);
        }

        public override bool IsDone()
        {
            return currentDistance <= 0;
        }

        public override void StartExecution()
        {
            currentDistance = distance;
            initialRotation = resolvedTargetTransform.rotation;
            // SetAxis first restores initialRotation, so the axis always comes from the starting
            // orientation.
            SetAxis(axis);
        }

        public override void UpdateCommand()
        {
            float currentValue = speed * Time.deltaTime;
            // rotV was taken from world-space axes, so Rotate is told to treat it in world space.
            resolvedTargetTransform.Rotate(rotV, currentValue, Space.World);
            // Abs lets a negative speed turn the other way while it still counts down. The last
            // frame can turn past distance by up to one frame's angle.
            currentDistance -= Mathf.Abs(currentValue);
        }
        #endregion

        #region methods

        /// <summary>
        /// Sets the axis that the object will rotate around
        /// Keeps the initial obstacle's rotation, and offsets it to the desired axis
        /// </summary>
        /// <param name="axis">Desired axis of rotation</param>
        public void SetAxis(AxisNameEnum axis)
        {
            this.axis = axis;
            // A call in the middle of a run snaps the object back to initialRotation, while
            // currentDistance keeps its count.
            resolvedTargetTransform.rotation = initialRotation;
            switch (this.axis)
            {
                case AxisNameEnum.X:
                    rotV = resolvedTargetTransform.right;
                    break;
                case AxisNameEnum.Y:
                    rotV = resolvedTargetTransform.up;
                    break;
                case AxisNameEnum.Z:
                    rotV = resolvedTargetTransform.forward;
                    break;
                // Any other value leaves rotV as it was.
                default:
                    break;
            }
        }
        #endregion
    }
}
