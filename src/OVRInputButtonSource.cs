/*
 * Presents one OVRInput button on one controller as an InControl input source, and polls OVRInput
 * each time a value is read.
 */
using InControl;
using UnityEngine;

public class OVRInputButtonSource : InputControlSource
{
    public OVRInput.Button Button;
    public OVRInput.Controller Controller;

    public OVRInputButtonSource(OVRInput.Button button, OVRInput.Controller controller)
    {
        Button = button;
        Controller = controller;
    }

    public float GetValue(InputDevice inputDevice)
    {
        // Digital only: 1 while held, otherwise 0.
        return GetState(inputDevice) ? 1.0f : 0.0f;
    }

    public bool GetState(InputDevice inputDevice)
    {
        return OVRInput.Get(Button, Controller);
    }
}
