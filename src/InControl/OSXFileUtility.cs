/*
 * Declares three InControl device profiles, marked for auto-discovery, that match Oculus Touch,
 * OpenVR and Oculus Remote controllers by the joystick names Unity reports. None of them sets any
 * button or analog mappings, so a matched device provides no mapped controls. That is how these
 * profiles keep those controllers out of use while still claiming them.
 */
using InControl;

using log4net;

using UnityEngine;

namespace InControl
{
	[AutoDiscover]
	public class OculusTouchProfile : UnityInputDeviceProfile
	{
		public OculusTouchProfile()
		{
			Name = "OculusTouchProfile";
			Meta = "Profile that matches the Oculus Touch Controllers, but ignores them.";

			JoystickNames = new[]
			{
				"Oculus Touch Controller - Left",
				"Oculus Touch Controller - Right"
			};

			Sensitivity = 1.0f;
			LowerDeadZone = 0.0f;
			UpperDeadZone = 1.0f;
		}
	}

    [AutoDiscover]
    public class SteamVRProfile : UnityInputDeviceProfile
    {
        public SteamVRProfile()
        {
            Name = "SteamVRProfile";
            Meta = "Profile that matches the Steam VR Controllers, but ignores them.";

            JoystickNames = new[]
            {
                "OpenVR Controller - Left",
                "OpenVR Controller - Right"
            };

            Sensitivity = 1.0f;
            LowerDeadZone = 0.0f;
            UpperDeadZone = 1.0f;
        }
    }

    [AutoDiscover]
    public class OculusRemoteProfile : UnityInputDeviceProfile
    {
        public OculusRemoteProfile()
        {
            Name = "OculusRemoteProfile";
            Meta = "Profile that matches the Oculus Remote, but disallows its use.";

            JoystickNames = new[]
            {
                "Oculus Remote"
            };

            Sensitivity = 1.0f;
            LowerDeadZone = 0.0f;
            UpperDeadZone = 1.0f;
        }
    }
}
