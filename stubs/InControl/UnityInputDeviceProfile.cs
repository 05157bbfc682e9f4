// Stand-in for InControl.UnityInputDeviceProfile (the description of a joystick model; none is ever connected).
using UnityEngine;

namespace InControl
{
    public class UnityInputDeviceProfile
    {
        protected static readonly InputControlSource MouseButton0 = new MouseButtonSource(0);
        protected static readonly InputControlSource MouseXAxis = new MouseAxisSource();
        protected static readonly InputControlSource MouseYAxis = new MouseAxisSource();

        public string Name { get; protected set; }

        public string Meta { get; protected set; }

        public string[] IncludePlatforms { get; protected set; }

        public string[] JoystickNames { get; protected set; }

        public float Sensitivity { get; protected set; }

        public float LowerDeadZone { get; protected set; }

        public float UpperDeadZone { get; protected set; }

        public InputControlMapping[] ButtonMappings { get; protected set; }

        public InputControlMapping[] AnalogMappings { get; protected set; }

        private class MouseButtonSource : InputControlSource
        {
            private readonly int button;

            public MouseButtonSource(int button)
            {
                this.button = button;
            }

            public float GetValue(InputDevice inputDevice)
            {
                return GetState(inputDevice) ? 1f : 0f;
            }

            public bool GetState(InputDevice inputDevice)
            {
                return UnityEngine.Input.GetMouseButton(button);
            }
        }

        // No mouse is present to move.
        private class MouseAxisSource : InputControlSource
        {
            public float GetValue(InputDevice inputDevice)
            {
                return 0f;
            }

            public bool GetState(InputDevice inputDevice)
            {
                return false;
            }
        }
    }
}
