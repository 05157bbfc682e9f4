/*
 * Lets a mouse and keyboard stand in for the GearVR touchpad. The left mouse button drives the
 * touchpad button, Backspace drives Back, and the mouse X and Y axes feed the touchpad axes with
 * Raw set. The profile is marked for auto-discovery but limited by its IncludePlatforms entry.
 */
using UnityEngine;
using InControl;

namespace InControl
{
	[AutoDiscover]
    public class TouchpadEmulatorProfile : UnityInputDeviceProfile
    {
        public TouchpadEmulatorProfile()
        {
            Name = "TouchpadEmulatorProfile";
            Meta = "Use a mouse to emulate the GearVR touchpad";

            // The entry names no real platform. It keeps IncludePlatforms non-empty, because an
            // empty list would let InControl count the profile as supported on every platform.
            IncludePlatforms = new string[]
			{
                "IfSupportedPlatformsIsEmptyThenInControlWillDefaultToAssumeThisProfileIsSupportedSoWeAddAFakePlatformToPreventThat"
			};

            Sensitivity = 1.0f;
            LowerDeadZone = 0.0f;
            UpperDeadZone = 1.0f;

            ButtonMappings = new []
            {
                new InputControlMapping
                {
                    // TouchpadControls reads TouchPadButton and Back from the active device, so
                    // these two mappings drive its taps and back presses when this profile is
                    // active.
                    Handle = "Touchpad Tap",
                    Target = InputControlType.TouchPadButton,
                    Source = MouseButton0,
				},
                new InputControlMapping
                {
                    Handle = "Touchpad Back Button",
                    Target = InputControlType.Back,
                    Source = new UnityKeyCodeSource(UnityEngine.KeyCode.Backspace),
                },
            };
            AnalogMappings = new []
            {
                new InputControlMapping
                {
                    Handle = "Touchpad X-Axis",
                    Target = InputControlType.TouchPadXAxis,
                    Source = MouseXAxis,
                    Raw = true
                },
                new InputControlMapping
                {
                    Handle = "Touchpad Y-Axis",
                    Target = InputControlType.TouchPadYAxis,
                    Source = MouseYAxis,
                    Raw = true
                },
            };
        }
    }
}
