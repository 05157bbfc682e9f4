// Stand-in for InControl.InputManager (the attached devices, the active one, the device profiles found at setup, and the once-a-frame input update).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.InteropServices;
using EngineStandIn;
using UnityEngine;

namespace InControl
{
    public static class InputManager
    {
        private static readonly List<InputDevice> devices = new List<InputDevice>();
        private static readonly ReadOnlyCollection<InputDevice> readOnlyDevices = devices.AsReadOnly();
        private static readonly List<PlayerActionSet> playerActionSets = new List<PlayerActionSet>();
        private static readonly List<UnityInputDeviceProfile> joystickProfiles = new List<UnityInputDeviceProfile>();
        private static readonly List<UnityInputDevice> joysticks = new List<UnityInputDevice>();
        private static bool profilesDiscovered;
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

        // The [AutoDiscover] profiles for this platform: joystick ones wait for their joystick, the others are attached at once.
        private static void DiscoverProfiles()
        {
            profilesDiscovered = true;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException)
                {
                    continue;
                }
                foreach (Type type in types)
                {
                    if (type.IsAbstract || !typeof(UnityInputDeviceProfile).IsAssignableFrom(type) || type.GetCustomAttribute<AutoDiscoverAttribute>() == null)
                    {
                        continue;
                    }
                    UnityInputDeviceProfile profile = (UnityInputDeviceProfile)Activator.CreateInstance(type);
                    if (!profile.IsSupportedOnThisPlatform)
                    {
                        continue;
                    }
                    if (profile.IsJoystick)
                    {
                        joystickProfiles.Add(profile);
                    }
                    else
                    {
                        AttachDevice(new UnityInputDevice(profile, 0));
                    }
                }
            }
        }

        // A joystick plugged in gets the device of the profile naming it (or an unknown one); one pulled out is detached.
        private static void UpdateJoysticks()
        {
            List<string> names = InputState.JoystickNames;
            foreach (UnityInputDevice joystick in joysticks.ToArray())
            {
                if (joystick.Joystick > names.Count || names[joystick.Joystick - 1] != joystick.JoystickName)
                {
                    joysticks.Remove(joystick);
                    DetachDevice(joystick);
                }
            }
            for (int i = 0; i < names.Count; i++)
            {
                if (joysticks.Exists(j => j.Joystick == i + 1))
                {
                    continue;
                }
                UnityInputDeviceProfile profile = joystickProfiles.Find(p => p.Matches(names[i]));
                UnityInputDevice joystick = profile != null ? new UnityInputDevice(profile, i + 1) : new UnityInputDevice(names[i], i + 1);
                joystick.JoystickName = names[i];
                joysticks.Add(joystick);
                AttachDevice(joystick);
            }
        }

        /// <summary>
        /// Subscribing runs the input update before every engine frame from the first use of this
        /// class, whereas InControl sets up and updates only through an InControlManager in the
        /// scene.
        /// </summary>
        private static void Hook()
        {
            EngineStandIn.Engine.BeforeUpdate -= Update;
            EngineStandIn.Engine.BeforeUpdate += Update;
        }

        // Each device reports and commits its controls, the device with the latest change becomes active,
        // then every action set reads its bindings.
        private static void Update()
        {
            if (!profilesDiscovered)
            {
                DiscoverProfiles();
            }
            UpdateJoysticks();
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
