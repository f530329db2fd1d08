/*
 * Slides two elevator doors between the positions they start in, treated as closed, and
 * inspector-set open positions. ToggleDoors only sets moving and waits, while Update interpolates
 * through MoveDoors using timer; MoveDoors flips doorsClosed and clears moving once the doors
 * arrive. Whenever the ActionSystem reports skipping, skipMoving snaps the doors to their end
 * positions, whether skipping is already on when a toggle starts, turns on during one, or starts
 * mid-move. The ActionSystem reference is static, shared by all instances.
 */
using ZalveTec.Actions;
using ZalveTec.References;
using ZalveTec.Systems;
using System.Collections;
using UnityEngine;

namespace ZalveTec.Larry
{
    public class ElevatorDoorAnimationController : MonoBehaviour, CBComponent<ActionSystem>
    {
        [SerializeField]
        private GameObject doorLeft;
        [SerializeField]
        private GameObject doorRight;
        [SerializeField]
        private Vector3 openPositionLeft;
        [SerializeField]
        private Vector3 openPositionRight;

        private Vector3 closedPositionLeft;
        private Vector3 closedPositionRight;

        [SerializeField]
        private float duration;
        private static ActionSystem actionSystem;
        private bool moving;
        private bool doorsClosed;
        private float timer;
        private bool isSkipping;

        /* Public methods */

        public void RegisterSystem(ActionSystem actionSystem)
        {
            ElevatorDoorAnimationController.actionSystem = actionSystem;
        }

        /* Private methods */

        private void Awake()
        {
            if (actionSystem == null)
            {
                RegisterSystem(SystemManager.GetSystem<ActionSystem>());
            }
            isSkipping = false;
            actionSystem.StartedSkippingEvent += onSkippingStarted;
            actionSystem.StoppedSkippingEvent += onSkippingStopped;
        }

        private void Start()
        {
            closedPositionLeft = doorLeft.transform.position;
            closedPositionRight = doorRight.transform.position;
            moving = false;
            doorsClosed = true;
            timer = 0;
        }

        private void Update()
        {
            if (moving)
            {
                if (doorsClosed)
                {
                    MoveDoors(closedPositionLeft, closedPositionRight, openPositionLeft, openPositionRight, timer);
                }
                else
                {
                    MoveDoors(openPositionLeft, openPositionRight, closedPositionLeft, closedPositionRight, timer);
                }
                // timer counts seconds since ToggleDoors reset it, so the fraction step / duration
                // reaches 1 after duration seconds; with duration 2 and timer 0.5 the doors are a
                // quarter of the way along.
                timer += Time.deltaTime;
            }
        }

        [ExposeMethod]
        public IEnumerator ToggleDoors()
        {
            // Setting moving lets Update begin interpolating on the next frame; the loop below
            // only waits for MoveDoors or skipMoving to clear it.
            moving = true;
            if (isSkipping)
            {
                skipMoving();
                yield break;
            }
            timer = 0;
            while (moving)
            {
                if (isSkipping)
                {
                    skipMoving();
                    yield break;
                }
                yield return null;
            }
        }

        [ExposeMethod]
        private void skipMoving()
        {
            if (doorsClosed)
            {
                doorLeft.transform.position = openPositionLeft;
                doorRight.transform.position = openPositionRight;
            }
            else
            {
                doorLeft.transform.position = closedPositionLeft;
                doorRight.transform.position = closedPositionRight;
            }
            // Flipping here keeps doorsClosed matching the position just snapped to, so the next
            // toggle moves the other way.
            doorsClosed = !doorsClosed;
            moving = false;
        }

        private void onSkippingStarted()
        {
            isSkipping = true;
            // Skipping that begins mid-move completes the move at once, and ToggleDoors' loop then
            // exits because moving is false.
            if (moving)
            {
                skipMoving();
            }
        }

        private void onSkippingStopped()
        {
            isSkipping = false;
        }

        private void MoveDoors(Vector3 startPositionLeft, Vector3 startPositionRight, Vector3 targetPositionLeft, Vector3 targetPositionRight, float step)
        {
            // Vector3.Lerp clamps the fraction to 1, so after duration seconds the doors sit on
            // their targets and the next frame takes the else branch; reaching the target with
            // either door is enough to end the move.
            if (doorLeft.transform.position != targetPositionLeft && doorRight.transform.position != targetPositionRight)
            {
                doorLeft.transform.position = Vector3.Lerp(startPositionLeft, targetPositionLeft, step / duration);
                doorRight.transform.position = Vector3.Lerp(startPositionRight, targetPositionRight, step / duration);
            }
            else
            {
                doorsClosed = !doorsClosed;
                moving = false;
            }
        }
    }
}
