// Stand-in for InControl.InputDevice (a controller: its controls by type, updated and committed once a tick).
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    /// <summary>
    /// Only the first Commit in a tick takes effect, and it also sets LastChangeTick; apart from
    /// that check, the updateTick and deltaTime arguments of the update and commit methods are
    /// taken and not used, whereas InControl's device hands them on to the control it updates.
    /// </summary>
    public class InputDevice
    {
        public static readonly InputDevice Null = new InputDevice("None");

        private readonly List<InputControl> controls = new List<InputControl>();
        private readonly Dictionary<InputControlType, InputControl> controlsByType = new Dictionary<InputControlType, InputControl>();
        private readonly TwoAxisInputControl leftStick = new TwoAxisInputControl();
        private readonly TwoAxisInputControl rightStick = new TwoAxisInputControl();
        private readonly TwoAxisInputControl dPad = new TwoAxisInputControl();
        private ulong committedTick;

        public InputDevice(string name)
        {
            Name = name;
            Meta = string.Empty;
            IsKnown = true;
        }

        public string Name { get; protected set; }

        public string Meta { get; protected set; }

        public bool IsKnown { get; protected set; }

        public bool IsAttached { get; internal set; }

        public bool IsSupportedOnThisPlatform
        {
            get { return true; }
        }

        // The tick of the last commit that changed any control; the most recent one makes a device the active one.
        internal ulong LastChangeTick { get; private set; }

        public InputControl Action1 { get { return GetControl(InputControlType.Action1); } }
        public InputControl Action2 { get { return GetControl(InputControlType.Action2); } }
        public InputControl Action3 { get { return GetControl(InputControlType.Action3); } }
        public InputControl Action4 { get { return GetControl(InputControlType.Action4); } }
        public InputControl LeftBumper { get { return GetControl(InputControlType.LeftBumper); } }
        public InputControl RightBumper { get { return GetControl(InputControlType.RightBumper); } }
        public InputControl LeftTrigger { get { return GetControl(InputControlType.LeftTrigger); } }
        public InputControl RightTrigger { get { return GetControl(InputControlType.RightTrigger); } }
        public InputControl LeftStickButton { get { return GetControl(InputControlType.LeftStickButton); } }
        public InputControl RightStickButton { get { return GetControl(InputControlType.RightStickButton); } }
        public InputControl LeftStickX { get { return GetControl(InputControlType.LeftStickX); } }
        public InputControl LeftStickY { get { return GetControl(InputControlType.LeftStickY); } }
        public InputControl RightStickX { get { return GetControl(InputControlType.RightStickX); } }
        public InputControl RightStickY { get { return GetControl(InputControlType.RightStickY); } }

        public TwoAxisInputControl LeftStick { get { return leftStick; } }
        public TwoAxisInputControl RightStick { get { return rightStick; } }
        public TwoAxisInputControl DPad { get { return dPad; } }

        // The first button held down, or the null control when none is.
        public InputControl AnyButton
        {
            get
            {
                foreach (InputControl control in controls)
                {
                    if (control.IsButton && control.IsPressed)
                    {
                        return control;
                    }
                }
                return InputControl.Null;
            }
        }

        public bool AnyButtonIsPressed
        {
            get { return controls.Exists(c => c.IsButton && c.IsPressed); }
        }

        public bool AnyButtonWasPressed
        {
            get { return controls.Exists(c => c.IsButton && c.WasPressed); }
        }

        public InputControl AddControl(InputControlType target, string handle)
        {
            InputControl control = new InputControl(handle, target);
            controls.Add(control);
            controlsByType[target] = control;
            return control;
        }

        public InputControl GetControl(InputControlType target)
        {
            InputControl control;
            return controlsByType.TryGetValue(target, out control) ? control : InputControl.Null;
        }

        /// <summary>
        /// updateTick and deltaTime are ignored here, whereas InControl's device passes both on to
        /// the control's own UpdateWithState; the state becomes exactly 1 or 0.
        /// </summary>
        public void UpdateWithState(InputControlType target, bool state, ulong updateTick, float deltaTime)
        {
            UpdateWithValue(target, state ? 1f : 0f);
        }

        /// <summary>
        /// updateTick and deltaTime are ignored here as well, unlike InControl, which passes them
        /// to each control it updates.
        /// </summary>
        public void UpdateRightStickWithValue(Vector2 value, ulong updateTick, float deltaTime)
        {
            UpdateWithValue(InputControlType.RightStickLeft, Mathf.Max(0f, -value.x));
            UpdateWithValue(InputControlType.RightStickRight, Mathf.Max(0f, value.x));
            UpdateWithValue(InputControlType.RightStickDown, Mathf.Max(0f, -value.y));
            UpdateWithValue(InputControlType.RightStickUp, Mathf.Max(0f, value.y));
            UpdateWithValue(InputControlType.RightStickX, value.x);
            UpdateWithValue(InputControlType.RightStickY, value.y);
        }

        // Reports the device's state for this tick; a device with nothing to report leaves every control at rest.
        public virtual void Update(ulong updateTick, float deltaTime)
        {
        }

        // Makes this tick's reported values current. Only the first call in a tick counts.
        public void Commit(ulong updateTick, float deltaTime)
        {
            if (updateTick == committedTick)
            {
                return;
            }
            committedTick = updateTick;

            bool changed = false;
            foreach (InputControl control in controls)
            {
                changed |= control.Commit();
            }
            if (changed)
            {
                LastChangeTick = updateTick;
            }

            leftStick.Commit(
                AxisValue(InputControlType.LeftStickX, InputControlType.LeftStickLeft, InputControlType.LeftStickRight),
                AxisValue(InputControlType.LeftStickY, InputControlType.LeftStickDown, InputControlType.LeftStickUp));
            rightStick.Commit(
                AxisValue(InputControlType.RightStickX, InputControlType.RightStickLeft, InputControlType.RightStickRight),
                AxisValue(InputControlType.RightStickY, InputControlType.RightStickDown, InputControlType.RightStickUp));
            dPad.Commit(
                GetControl(InputControlType.DPadRight).Value - GetControl(InputControlType.DPadLeft).Value,
                GetControl(InputControlType.DPadUp).Value - GetControl(InputControlType.DPadDown).Value);
        }

        public void ClearInputState()
        {
            foreach (InputControl control in controls)
            {
                control.ClearInputState();
            }
            leftStick.ClearInputState();
            rightStick.ClearInputState();
            dPad.ClearInputState();
        }

        public void Vibrate(float intensity)
        {
            Vibrate(intensity, intensity);
        }

        // No motor is ever present, so there is nothing to drive; a device class with motors overrides this.
        public virtual void Vibrate(float leftMotor, float rightMotor)
        {
        }

        internal void PreUpdate()
        {
            foreach (InputControl control in controls)
            {
                control.PreUpdate();
            }
        }

        internal void UpdateWithValue(InputControlType target, float value)
        {
            InputControl control;
            if (controlsByType.TryGetValue(target, out control))
            {
                control.UpdateWithValue(value);
            }
        }

        private float AxisValue(InputControlType axis, InputControlType negative, InputControlType positive)
        {
            InputControl control;
            if (controlsByType.TryGetValue(axis, out control))
            {
                return control.Value;
            }
            return GetControl(positive).Value - GetControl(negative).Value;
        }
    }
}
