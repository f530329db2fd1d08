using UnityEngine;

namespace BasicExample
{
    // Rotates the object with the left stick of the active device and tints it
    // depending on whether the first and second action buttons are pressed.
    public class BasicExample : MonoBehaviour
    {
        /// <summary>
        /// Input is read from whichever device is currently active.
        /// </summary>
        void Update()
        {
            var device = InControl.InputManager.ActiveDevice;

            // Full stick deflection turns 500 degrees per second on each axis.
            transform.Rotate(Vector3.down, 500 * Time.deltaTime * device.LeftStickX);
            transform.Rotate(Vector3.right, 500 * Time.deltaTime * device.LeftStickY);

            var color1 = device.Action1.IsPressed ? Color.red : Color.white;
            var color2 = device.Action2.IsPressed ? Color.green : Color.white;

            // An even blend: red alone gives pink, green alone gives light green, and both give
            // olive.
            GetComponent<Renderer>().material.color = Color.Lerp(color1, color2, 0.5f);
        }
    }
}
