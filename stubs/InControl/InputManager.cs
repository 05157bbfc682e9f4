// Stand-in for InControl.InputManager (the attached devices, the active one, and the once-a-frame input update).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using UnityEngine;

namespace InControl
{
    public static class InputManager
    {
        private static readonly List<InputDevice> devices = new List<InputDevice>();
        private static readonly ReadOnlyCollection<InputDevice> readOnlyDevices = devices.AsReadOnly();
        private static readonly List<PlayerActionSet> playerActionSets = new List<PlayerActionSet>();
        private static InputDevice activeDevice;
        private static ulong currentTick;
        private static bool isSetup;

        public static event Action<InputDevice> OnDeviceAttached;

        public static event Action<InputDevice> OnDeviceDetached;

        static InputManager()
        {
            Hook();
        }

        public static ReadOnlyCollection<InputDevice> Devices
        {
            get { return readOnlyDevices; }
        }

        public static InputDevice ActiveDevice
        {
            get { return activeDevice ?? InputDevice.Null; }
        }

        // True from the first input update on.
        public static bool IsSetup
        {
            get
            {
                Hook();
                return isSetup;
            }
        }

        public static string Platform
        {
            get { return RuntimeInformation.OSDescription; }
        }

        public static bool EnableXInput { get; set; }

        public static bool AnyKeyIsPressed
        {
            get
            {
                foreach (Key key in Enum.GetValues(typeof(Key)))
                {
                    if (KeyBindingSource.IsKeyPressed(key))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public static void AttachDevice(InputDevice inputDevice)
        {
            Hook();
            if (devices.Contains(inputDevice))
            {
                return;
            }
            devices.Add(inputDevice);
            inputDevice.IsAttached = true;
            if (OnDeviceAttached != null)
            {
                OnDeviceAttached(inputDevice);
            }
        }

        public static void DetachDevice(InputDevice inputDevice)
        {
            if (!devices.Remove(inputDevice))
            {
                return;
            }
            inputDevice.IsAttached = false;
            if (activeDevice == inputDevice)
            {
                activeDevice = null;
            }
            if (OnDeviceDetached != null)
            {
                OnDeviceDetached(inputDevice);
            }
        }

        internal static void AddPlayerActionSet(PlayerActionSet actionSet)
        {
            Hook();
            playerActionSets.Add(actionSet);
        }

        internal static void RemovePlayerActionSet(PlayerActionSet actionSet)
        {
            playerActionSets.Remove(actionSet);
        }

        private static void Hook()
        {
            EngineStandIn.Engine.BeforeUpdate -= Update;
            EngineStandIn.Engine.BeforeUpdate += Update;
        }

        // Each device reports and commits its controls, the device with the latest change becomes active,
        // then every action set reads its bindings.
        private static void Update()
        {
            currentTick++;
            float deltaTime = Time.unscaledDeltaTime;

            foreach (InputDevice device in devices.ToArray())
            {
                device.PreUpdate();
                device.Update(currentTick, deltaTime);
                device.Commit(currentTick, deltaTime);
            }

            foreach (InputDevice device in devices)
            {
                if (device.LastChangeTick > ActiveDevice.LastChangeTick)
                {
                    activeDevice = device;
                }
            }

            foreach (PlayerActionSet actionSet in playerActionSets.ToArray())
            {
                actionSet.Update();
            }

            isSetup = true;
        }
    }
}
