/*
 * Cycles through a list of cameras with key presses, keeping the selected camera's GameObject
 * active. Start deactivates every listed camera and records the default's index. Update then moves
 * that index on key-down and swaps active objects only when the selected camera differs from the
 * current one. With ActivateOnStart off, the default stays inactive until a key changes the
 * selection. If DefaultCamera is not in the list, the index stays 0 and the first Update switches
 * to Cameras[0], deactivating the default.
 */
using UnityEngine;

namespace ZalveTec.GameLogic
{
public class CameraSwitch : MonoBehaviour
{
    public Camera[] Cameras;
    public Camera DefaultCamera;
    public bool ActivateOnStart;
    public KeyCode[] NextCameraKeys;
    public KeyCode[] PreviousCamera;

       /// <summary>
       /// Index into Cameras of the selected camera; Update keeps it in range by wrapping.
       /// </summary>
       private int cameraId;
       private Camera currentCamera;
    
    // Start is called before the first frame update
    void Start()
    {
        currentCamera = DefaultCamera;
        for (int i = 0; i < Cameras.Length; i++)
        {
            Camera camera = Cameras[i];
            camera.gameObject.SetActive(false);
            
            if (DefaultCamera == camera)
            {
                cameraId = i;
                currentCamera = camera;
                
                if (ActivateOnStart)
                {
                    currentCamera.gameObject.SetActive(true);
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // GetKeyDown is true only in the frame a key goes down, so each press steps one camera.
        // Pressing next and previous together cancels out.
        if (IsKeyPressed(NextCameraKeys))
        {
            cameraId++;
            // Wraps past the end to the first camera.
            if (cameraId >= Cameras.Length)
            {
                cameraId = 0;
            }
        }
        if (IsKeyPressed(PreviousCamera))
        {
            cameraId--;
            // Wraps below zero to the last camera.
            if (cameraId < 0)
            {
                cameraId = Cameras.Length - 1;
            }
        }

        // Cameras must be non-empty, since it is indexed every frame.
        Camera newCamera = Cameras[cameraId];
        if (currentCamera != newCamera)
        {
            // Null when DefaultCamera is unassigned and not found in the list.
            if (currentCamera != null)
            {
                currentCamera.gameObject.SetActive(false);
            }
            newCamera.gameObject.SetActive(true);
            currentCamera = newCamera;
        }
    }

    /// <summary>
    /// True when any listed key went down this frame; the loop stops at the first hit, and an empty
    /// array returns false.
    /// </summary>
    bool IsKeyPressed(KeyCode[] keyCodes)
    {
        bool isKeyPressed = false;
        foreach (var keyCode in keyCodes)
        {
            isKeyPressed = UnityEngine.Input.GetKeyDown(keyCode);
            if (isKeyPressed)
            {
                break;
            }
        }

        return isKeyPressed;
    }
}
}
