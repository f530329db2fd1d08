/*
 * Turns the object from two gamepad axes each frame in one of three modes: yaw and pitch, yaw
 * only, or pitch only. Pitch is accumulated and clamped in a field, while yaw is read back from
 * the transform and left unclamped.
 */
using UnityEngine;

namespace ZalveTec.GameLogic
{
public class GamepadLook : MonoBehaviour
{
    public enum RotationAxes { MouseXAndY = 0, MouseX = 1, MouseY = 2 }
    public RotationAxes axes = RotationAxes.MouseXAndY;
    public float sensitivityX = 15F;
    public float sensitivityY = 15F;

    public float minimumX = -360F;
    public float maximumX = 360F;

    public float minimumY = -60F;
    public float maximumY = 60F;

    /// <summary>
    /// Accumulated pitch in degrees, clamped to [minimumY, maximumY]. It starts at 0, so the first
    /// frame overrides the transform's initial pitch.
    /// </summary>
    float rotationY = 0F;
    private Transform cachedTransform;

    void Awake()
    {
         cachedTransform = gameObject.GetComponent<Transform>();
    }

    void Update()
    {
        if (axes == RotationAxes.MouseXAndY)
        {
            // Reading yaw from the transform lets it accumulate without a separate field.
            float rotationX = cachedTransform.localEulerAngles.y + UnityEngine.Input.GetAxis("GamePad_Rotation_Horizontal") * sensitivityX;

            rotationY += UnityEngine.Input.GetAxis("GamePad_Rotation_Vertical") * sensitivityY;
            rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

            // Pitch is applied negated; setting z to 0 removes any roll.
            cachedTransform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
        }
        else if (axes == RotationAxes.MouseX)
        {
            // Yaw only, through an incremental local rotation; pitch is left as it is.
            cachedTransform.Rotate(0, UnityEngine.Input.GetAxis("GamePad_Rotation_Horizontal") * sensitivityX, 0);
        }
        else
        {
            rotationY += UnityEngine.Input.GetAxis("GamePad_Rotation_Vertical") * sensitivityY;
            rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

            // Keeps the current yaw and replaces only the pitch.
            cachedTransform.localEulerAngles = new Vector3(-rotationY, cachedTransform.localEulerAngles.y, 0);
        }
    }
}
}
