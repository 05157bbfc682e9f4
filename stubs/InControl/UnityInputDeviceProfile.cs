// Stand-in for InControl.UnityInputDeviceProfile (the description of a joystick model, or of a device that is not a joystick, and the platforms it is for).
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

        /// <summary>
        /// These stay 0 unless a profile sets them, whereas InControl's profile base starts them at
        /// 1, 0.2 and 0.9.
        /// </summary>
        public float Sensitivity { get; protected set; }

        public float LowerDeadZone { get; protected set; }

        public float UpperDeadZone { get; protected set; }

        public InputControlMapping[] ButtonMappings { get; protected set; }

        public InputControlMapping[] AnalogMappings { get; protected set; }

        // Without platform names a profile is for every platform; otherwise one name must be part of the platform's.
        internal bool IsSupportedOnThisPlatform
        {
            get
            {
                if (IncludePlatforms == null || IncludePlatforms.Length == 0)
                {
                    return true;
                }
                foreach (string platform in IncludePlatforms)
                {
                    if (InputManager.Platform.ToUpperInvariant().Contains(platform.ToUpperInvariant()))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        internal bool IsJoystick
        {
            get { return JoystickNames != null && JoystickNames.Length > 0; }
        }

        internal bool Matches(string joystickName)
        {
            return IsJoystick && System.Array.IndexOf(JoystickNames, joystickName) >= 0;
        }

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
            /// <summary>
            /// Always 0 here, unlike InControl's mouse axis source, which reads the engine's mouse
            /// axis.
            /// </summary>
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
