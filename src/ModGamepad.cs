/*
 * Answers a KMGamepad's axis and button queries from InControl devices. Awake subscribes three
 * handlers to the KMGamepad events. Each handler first resolves the controller index to a device
 * through GetDevice and returns a neutral value (0 or false) when no device matches; otherwise it
 * reads the stick, trigger or control mapped from the KM enum.
 */
using System;
using UnityEngine;
using InControl;

public class ModGamepad : MonoBehaviour {
    /// <summary>
    /// Needs a KMGamepad on the same GameObject, which LoadBundle provides by adding this component
    /// next to one.
    /// </summary>
    private void Awake() {
        KMGamepad component = base.GetComponent<KMGamepad>();
        component.OnGetAxisValue += this.GetAxisValue;
        component.OnGetButtonDown += this.GetButtonDown;
        component.OnGetButtonUp += this.GetButtonUp;
    }

    /// <summary>
    /// Enum values without a case here read as 0, the same as a missing device.
    /// </summary>
    private float GetAxisValue(KMGamepad.AxisEnum axis, int controller) {
        InputDevice device = this.GetDevice(controller);
        if (device == null) {
            return 0f;
        }
        switch (axis) {
            case KMGamepad.AxisEnum.LX: {
                return device.LeftStickX;
            }
            case KMGamepad.AxisEnum.LY: {
                return device.LeftStickY;
            }
            case KMGamepad.AxisEnum.RX: {
                return device.RightStickX;
            }
            case KMGamepad.AxisEnum.RY: {
                return device.RightStickY;
            }
            case KMGamepad.AxisEnum.LT: {
                return device.LeftTrigger;
            }
            case KMGamepad.AxisEnum.RT: {
                return device.RightTrigger;
            }
            default: {
                return 0f;
            }
        }
    }

    /// <summary>
    /// Index 0 is the main device, and index n reads second-screen device n-1: with one
    /// second-screen device, index 1 returns it and index 2 returns null.
    /// </summary>
    private InputDevice GetDevice(int controller) {
        if (controller == 0) {
            return KTInputManager.CurrentDevice;
        }
        if (controller - 1 < KTInputManager.CurrentSecondScreenDevices.Count) {
            return KTInputManager.CurrentSecondScreenDevices[controller - 1];
        }
        return null;
    }

    private bool GetButtonDown(KMGamepad.ButtonEnum button, int controller) {
        InputDevice device = this.GetDevice(controller);
        if (device == null) {
            return false;
        }
        // WasPressed and WasReleased report transitions, so a held button answers true only on the
        // frame it went down or up.
        return device.GetControl(this.GetButton(button)).WasPressed;
    }

    private bool GetButtonUp(KMGamepad.ButtonEnum button, int controller) {
        InputDevice device = this.GetDevice(controller);
        if (device == null) {
            return false;
        }
        return device.GetControl(this.GetButton(button)).WasReleased;
    }

    /// <summary>
    /// Start maps to Command, and the face buttons A, B, X and Y map to Action1 through Action4;
    /// unlisted values give None, so the button queries read the None control.
    /// </summary>
    protected InputControlType GetButton(KMGamepad.ButtonEnum button) {
        switch (button) {
            case KMGamepad.ButtonEnum.A: {
                return InputControlType.Action1;
            }
            case KMGamepad.ButtonEnum.B: {
                return InputControlType.Action2;
            }
            case KMGamepad.ButtonEnum.X: {
                return InputControlType.Action3;
            }
            case KMGamepad.ButtonEnum.Y: {
                return InputControlType.Action4;
            }
            case KMGamepad.ButtonEnum.LB: {
                return InputControlType.LeftBumper;
            }
            case KMGamepad.ButtonEnum.RB: {
                return InputControlType.RightBumper;
            }
            case KMGamepad.ButtonEnum.Start: {
                return InputControlType.Command;
            }
            case KMGamepad.ButtonEnum.Up: {
                return InputControlType.DPadUp;
            }
            case KMGamepad.ButtonEnum.Down: {
                return InputControlType.DPadDown;
            }
            case KMGamepad.ButtonEnum.Left: {
                return InputControlType.DPadLeft;
            }
            case KMGamepad.ButtonEnum.Right: {
                return InputControlType.DPadRight;
            }
            default: {
                return InputControlType.None;
            }
        }
    }
}
