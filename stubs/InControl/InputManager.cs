// Stand-in for InControl's InputManager: the attached devices, the active one and the player action
// sets, updated once a frame from the engine stand-in's frame loop (Engine.FrameStarted).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

namespace InControl
{
    public static class InputManager
    {
        private static readonly List<InputDevice> devices = new List<InputDevice>();
        private static readonly ReadOnlyCollection<InputDevice> readOnlyDevices = new ReadOnlyCollection<InputDevice>(devices);
        private static readonly List<PlayerActionSet> playerActionSets = new List<PlayerActionSet>();
        private static readonly KeyboardAndMouseDevice keyboardAndMouse = new KeyboardAndMouseDevice();
        private static InputDevice activeDevice;
        private static int lastFrame = -1;

        public static event Action<InputDevice> OnDeviceAttached;
        public static event Action<InputDevice> OnDeviceDetached;
        public static event Action<InputDevice> OnActiveDeviceChanged;

        static InputManager()
        {
            keyboardAndMouse.IsAttached = true;
            devices.Add(keyboardAndMouse);
            activeDevice = keyboardAndMouse;
        }

        /// <summary>The device that was used last; the keyboard and mouse until a controller is used.</summary>
        public static InputDevice ActiveDevice
        {
            get
            {
                ensureUpdated();
                return activeDevice ?? InputDevice.Null;
            }
        }

        public static ReadOnlyCollection<InputDevice> Devices
        {
            get
            {
                ensureUpdated();
                return readOnlyDevices;
            }
        }

        public static ulong CurrentTick { get; private set; }

        internal static KeyboardAndMouseDevice KeyboardAndMouse { get { return keyboardAndMouse; } }

        /// <summary>Attaches a device (a controller a program or a test made); it becomes active when it is used.</summary>
        public static void AttachDevice(InputDevice device)
        {
            ensureUpdated();
            if (device == null || device.IsNullDevice || devices.Contains(device))
            {
                return;
            }
            device.IsAttached = true;
            devices.Add(device);
            OnDeviceAttached?.Invoke(device);
        }

        public static void DetachDevice(InputDevice device)
        {
            ensureUpdated();
            if (device == null || device == keyboardAndMouse || !devices.Remove(device))
            {
                return;
            }
            device.IsAttached = false;
            OnDeviceDetached?.Invoke(device);
            if (activeDevice == device)
            {
                setActive(keyboardAndMouse);
            }
        }

        /// <summary>Updates the devices, the active device and then the player actions: the frame loop calls it once a frame.</summary>
        public static void Update()
        {
            if (Time.frameCount < lastFrame)
            {
                reset();
            }
            lastFrame = Time.frameCount;
            CurrentTick++;
            float dt = Time.unscaledDeltaTime;
            foreach (InputDevice device in devices.ToArray())
            {
                device.Update(CurrentTick, dt);
            }
            InputDevice used = devices.FirstOrDefault(d => d.LastInputTick == CurrentTick && d != keyboardAndMouse)
                ?? devices.FirstOrDefault(d => d.LastInputTick == CurrentTick);
            if (used != null && used != activeDevice)
            {
                setActive(used);
            }
            foreach (PlayerActionSet set in playerActionSets.ToArray())
            {
                set.Update(CurrentTick, dt);
            }
        }

        internal static void AddPlayerActionSet(PlayerActionSet set)
        {
            ensureUpdated();
            if (!playerActionSets.Contains(set))
            {
                playerActionSets.Add(set);
            }
        }

        internal static void RemovePlayerActionSet(PlayerActionSet set)
        {
            playerActionSets.Remove(set);
        }

        private static void setActive(InputDevice device)
        {
            activeDevice = device;
            OnActiveDeviceChanged?.Invoke(device);
        }

        /// <summary>
        /// Hooks Update into the frame loop (again after Engine.Reset, which drops the handlers) and
        /// catches up when this frame's update was missed.
        /// </summary>
        private static void ensureUpdated()
        {
            if (Time.frameCount == lastFrame)
            {
                return;
            }
            Engine.FrameStarted -= onFrameStarted;
            Engine.FrameStarted += onFrameStarted;
            Update();
        }

        private static void onFrameStarted()
        {
            if (Time.frameCount != lastFrame)
            {
                Update();
            }
        }

        /// <summary>A new player (the engine's clock went back): only the keyboard and mouse stay attached, at rest.</summary>
        private static void reset()
        {
            foreach (InputDevice device in devices.Where(d => d != keyboardAndMouse).ToArray())
            {
                device.IsAttached = false;
                devices.Remove(device);
            }
            keyboardAndMouse.Forget();
            activeDevice = keyboardAndMouse;
        }
    }
}
