// Stand-in for InControl.UnityInputDevice (a joystick, or a non-joystick profile, read through its device profile's mappings).
using System.Collections.Generic;
using EngineStandIn;

namespace InControl
{
    internal class UnityInputDevice : InputDevice
    {
        private readonly List<InputControlMapping> mappings = new List<InputControlMapping>();

        /// <summary>A device read through a profile's mappings; a profile without mappings gives a device with no controls.</summary>
        public UnityInputDevice(UnityInputDeviceProfile profile, int joystick)
            : base(profile.Name)
        {
            Meta = profile.Meta;
            Joystick = joystick;
            mappings.AddRange(profile.ButtonMappings ?? new InputControlMapping[0]);
            mappings.AddRange(profile.AnalogMappings ?? new InputControlMapping[0]);
            foreach (InputControlMapping mapping in mappings)
            {
                AddControl(mapping.Target, mapping.Handle);
            }
        }

        /// <summary>
        /// A joystick that no profile knows: its first four buttons read as the four action buttons, its axes 1 and 2
        /// as the left stick (right and up positive), 4 and 5 as the right stick.
        /// </summary>
        public UnityInputDevice(string joystickName, int joystick)
            : base(joystickName)
        {
            IsKnown = false;
            Joystick = joystick;
            InputControlType[] actions = { InputControlType.Action1, InputControlType.Action2, InputControlType.Action3, InputControlType.Action4 };
            for (int i = 0; i < actions.Length; i++)
            {
                mappings.Add(new InputControlMapping { Handle = "Button " + i, Target = actions[i], Source = new JoystickButtonSource(joystick, i) });
                AddControl(actions[i], "Button " + i);
            }
            AddStick(1, InputControlType.LeftStickLeft, InputControlType.LeftStickRight, InputControlType.LeftStickDown, InputControlType.LeftStickUp);
            AddStick(4, InputControlType.RightStickLeft, InputControlType.RightStickRight, InputControlType.RightStickDown, InputControlType.RightStickUp);
        }

        /// <summary>The engine's joystick number (from 1), or 0 for a profile that is not a joystick.</summary>
        public int Joystick { get; private set; }

        public string JoystickName { get; set; }

        public override void Update(ulong updateTick, float deltaTime)
        {
            foreach (InputControlMapping mapping in mappings)
            {
                UpdateWithValue(mapping.Target, mapping.Source.GetValue(this));
            }
        }

        private void AddStick(int firstAxis, params InputControlType[] directions)
        {
            for (int i = 0; i < directions.Length; i++)
            {
                mappings.Add(new InputControlMapping { Handle = "Axis " + (firstAxis + i / 2), Target = directions[i], Source = new JoystickAxisSource(Joystick, firstAxis + i / 2, i % 2 == 0 ? -1f : 1f) });
                AddControl(directions[i], "Axis " + (firstAxis + i / 2));
            }
        }

        // One direction of the engine's joystick axis: the axis's value on that side of zero.
        private class JoystickAxisSource : InputControlSource
        {
            private readonly int joystick;
            private readonly int axis;
            private readonly float sign;

            public JoystickAxisSource(int joystick, int axis, float sign)
            {
                this.joystick = joystick;
                this.axis = axis;
                this.sign = sign;
            }

            public float GetValue(InputDevice inputDevice)
            {
                return System.Math.Max(0f, sign * InputState.JoystickAxis(joystick, axis));
            }

            public bool GetState(InputDevice inputDevice)
            {
                return GetValue(inputDevice) > 0.5f;
            }
        }

        // The engine's joystick button, held when the button named "joystick N button B" is.
        private class JoystickButtonSource : InputControlSource
        {
            private readonly string buttonName;

            public JoystickButtonSource(int joystick, int button)
            {
                buttonName = "joystick " + joystick + " button " + button;
            }

            public float GetValue(InputDevice inputDevice)
            {
                return GetState(inputDevice) ? 1f : 0f;
            }

            public bool GetState(InputDevice inputDevice)
            {
                return InputState.IsHeld("button" + buttonName);
            }
        }
    }
}
