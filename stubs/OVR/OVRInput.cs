// Stand-in for OVRInput (Oculus integration): controller input, on a machine with no controller connected.
using System;
using UnityEngine;

/// <summary>
/// Every query ignores its masks and answers as if nothing were connected or pressed, whatever
/// hardware is attached, whereas the real OVRInput reads the connected controllers.
/// </summary>
public static class OVRInput
{
    [Flags]
    public enum Button
    {
        One = 0x00000001,
        Two = 0x00000002,
        Three = 0x00000004,
        Four = 0x00000008,
        Start = 0x00000100,
        PrimaryIndexTrigger = 0x00002000,
        PrimaryHandTrigger = 0x00004000,
        PrimaryThumbstick = 0x00008000
    }

    [Flags]
    public enum Axis1D
    {
        PrimaryIndexTrigger = 0x01,
        PrimaryHandTrigger = 0x04
    }

    [Flags]
    public enum Axis2D
    {
        PrimaryThumbstick = 0x01
    }

    [Flags]
    public enum Controller
    {
        None = 0,
        LTouch = 0x00000001,
        RTouch = 0x00000002,
        LTrackedRemote = 0x01000000,
        RTrackedRemote = 0x02000000
    }

    public static bool Get(Button virtualMask, Controller controllerMask)
    {
        return false;
    }

    public static float Get(Axis1D virtualMask, Controller controllerMask)
    {
        return 0f;
    }

    public static Vector2 Get(Axis2D virtualMask, Controller controllerMask)
    {
        return Vector2.zero;
    }

    public static bool GetDown(Button virtualMask, Controller controllerMask)
    {
        return false;
    }

    public static bool GetUp(Button virtualMask, Controller controllerMask)
    {
        return false;
    }

    public static Controller GetActiveController()
    {
        return Controller.None;
    }

    public static Controller GetConnectedControllers()
    {
        return Controller.None;
    }

    public static Vector3 GetLocalControllerVelocity(Controller controllerType)
    {
        return Vector3.zero;
    }
}
