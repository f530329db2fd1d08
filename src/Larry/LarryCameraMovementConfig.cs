/*
 * Pairs the smoothing time and speed cap that the camera system passes to Vector3.SmoothDamp, for
 * either panning or zooming.
 */
using System;
using UnityEngine;

namespace ZalveTec.Larry
{
    [Serializable]
    public class LarryCameraMovementConfig
    {
        [SerializeField] private float smoothTime;
        [SerializeField] private float maxSpeed;

        public float SmoothTime
        {
            get { return smoothTime; }
        }

        public float MaxSpeed
        {
            get { return maxSpeed; }
        }
    }
}
