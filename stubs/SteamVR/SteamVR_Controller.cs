// Stand-in for SteamVR_Controller (SteamVR plug-in): per-device controller state, which stays at rest with no device connected.
using UnityEngine;

public class SteamVR_Controller
{
    public class Device
    {
        public Vector3 velocity
        {
            get { return Vector3.zero; }
        }

        public Vector3 angularVelocity
        {
            get { return Vector3.zero; }
        }

        public Vector2 GetAxis(Valve.VR.EVRButtonId buttonId = Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad)
        {
            return Vector2.zero;
        }

        public void TriggerHapticPulse(ushort durationMicroSec = 500, Valve.VR.EVRButtonId buttonId = Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad)
        {
        }
    }

    private static Device[] devices;

    /// <summary>The device at a tracked-device index (0 to 63).</summary>
    public static Device Input(int deviceIndex)
    {
        if (devices == null)
        {
            devices = new Device[64];
            for (int i = 0; i < devices.Length; i++)
            {
                devices[i] = new Device();
            }
        }
        return devices[deviceIndex];
    }
}
