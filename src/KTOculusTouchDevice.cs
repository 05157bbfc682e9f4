/*
 * Wraps one Oculus Touch controller, chosen by ControllerType, and turns OVRInput polling into
 * edge-triggered callbacks. Each Update samples velocity and derives angular velocity from the
 * rotation change since the previous frame. It then fires pressed or released actions for the face
 * and start buttons, and for the index and hand triggers, which count as pressed above a
 * threshold. Subscribers attach to the public Action fields, and any action left unset is skipped.
 * Haptic clips go to the left or right channel picked in Awake.
 */
using System;
using UnityEngine;

public class KTOculusTouchDevice : MonoBehaviour
{
    public OVRInput.Controller ControllerType;

    public System.Action AnyButtonPressed;

    public System.Action PrimaryIndexTriggerPulled;
    public System.Action PrimaryIndexTriggerReleased;

    public System.Action PrimaryHandTriggerPulled;
    public System.Action PrimaryHandTriggerReleased;

    public System.Action ButtonOnePressed;
    public System.Action ButtonOneReleased;

    public System.Action ButtonTwoPressed;
    public System.Action ButtonTwoReleased;

    public System.Action ButtonThreePressed;
    public System.Action ButtonThreeReleased;

    public System.Action ButtonFourPressed;
    public System.Action ButtonFourReleased;

    public System.Action ButtonStartPressed;
    public System.Action ButtonStartReleased;

    public Vector3 Velocity { get; protected set; }
    public Vector3 AngularVelocity { get; protected set; }

    protected Quaternion lastRotation;
    protected OVRHaptics.OVRHapticsChannel hapticsChannel;

    protected bool lastPrimaryTrigger;
    protected bool lastPrimaryGrip;

    /// <summary>
    /// Analog value above which a trigger counts as held. The comparison is strict, so a value of
    /// exactly 0.7 counts as released.
    /// </summary>
    protected float TriggerAsButtonThreshold = 0.7f;

    protected void Awake()
    {
        // Any controller type other than LTouch gets the right channel, including combined or none
        // values.
        hapticsChannel = ControllerType == OVRInput.Controller.LTouch ? OVRHaptics.LeftChannel : OVRHaptics.RightChannel;
    }

    public bool IsConnected()
    {
        // Bitmask test: true only when every bit of ControllerType is among the connected
        // controllers, so a combined mask needs all of its controllers connected.
        return (OVRInput.GetConnectedControllers() & ControllerType) == ControllerType;
    }

    public bool Button1
    {
        get
        {
            return OVRInput.Get(OVRInput.Button.One, ControllerType);
        }
    }

    public bool Button2
    {
        get
        {
            return OVRInput.Get(OVRInput.Button.Two, ControllerType);
        }
    }

    public bool ButtonJoystick
    {
        get
        {
            return OVRInput.Get(OVRInput.Button.PrimaryThumbstick, ControllerType);
        }
    }

    public float Trigger
    {
        get
        {
            return OVRInput.Get(OVRInput.Axis1D.PrimaryIndexTrigger, ControllerType);
        }
    }

    public float GripTrigger
    {
        get
        {
            return OVRInput.Get(OVRInput.Axis1D.PrimaryHandTrigger, ControllerType);
        }
    }

    public Vector2 Joystick
    {
        get
        {
            return OVRInput.Get(OVRInput.Axis2D.PrimaryThumbstick, ControllerType);
        }
    }

    private void Update()
    {
        Velocity = OVRInput.GetLocalControllerVelocity(ControllerType);
        AngularVelocity = GetAngularVelocity(transform.rotation, lastRotation);
        // Stored after use so that next frame's angular velocity compares against this frame's
        // rotation.
        lastRotation = transform.rotation;

        // Handle buttons
        OVRInput.Button[] buttons = new OVRInput.Button[] {
            OVRInput.Button.One,
            OVRInput.Button.Two,
            OVRInput.Button.Three,
            OVRInput.Button.Four,
            OVRInput.Button.Start
        };

        // GetDown is checked first, so if a button reports both down and up in the same frame,
        // only the press fires.
        for (int i = 0; i < buttons.Length; ++i)
        {
            if (OVRInput.GetDown(buttons[i], ControllerType))
            {
                OnButtonPressed(buttons[i]);
            }
            else if (OVRInput.GetUp(buttons[i], ControllerType))
            {
                OnButtonReleased(buttons[i]);
            }
        }

        // Handle primary trigger
        bool newPrimaryTrigger = Trigger > TriggerAsButtonThreshold;
        // The analog value becomes a button by comparing it with last frame's state. For example,
        // moving from 0.65 to 0.75 fires one press, and the trigger stays pressed until the value
        // drops to 0.7 or below.
        if (newPrimaryTrigger && !lastPrimaryTrigger)
        {
            OnButtonPressed(OVRInput.Button.PrimaryIndexTrigger);
        }
        if (!newPrimaryTrigger && lastPrimaryTrigger)
        {
            OnButtonReleased(OVRInput.Button.PrimaryIndexTrigger);
        }

        lastPrimaryTrigger = newPrimaryTrigger;

        // The grip uses the same threshold and edge detection, tracked in its own field.
        bool newPrimaryGrip = GripTrigger > TriggerAsButtonThreshold;
        if (newPrimaryGrip && !lastPrimaryGrip)
        {
            OnButtonPressed(OVRInput.Button.PrimaryHandTrigger);
        }
        if (!newPrimaryGrip && lastPrimaryGrip)
        {
            OnButtonReleased(OVRInput.Button.PrimaryHandTrigger);
        }

        lastPrimaryGrip = newPrimaryGrip;
    }

    public void MixHapticsClip(OVRHapticsClip clip)
    {
        // Uses the channel chosen in Awake, so Awake must have run before any clip is mixed.
        hapticsChannel.Mix(clip);
    }

    /// <summary>
    /// Gives the rotation change per frame, not per second: a 2-degree yaw since last frame gives y
    /// = 2. DeltaAngle maps Euler angles from 0..360 into -180..180, so 358 becomes -2.
    /// </summary>
    protected Vector3 GetAngularVelocity(Quaternion currentRotation, Quaternion lastRotation)
    {
        var diff = currentRotation * Quaternion.Inverse(lastRotation);
        return new Vector3(
            Mathf.DeltaAngle(0.0f, diff.eulerAngles.x),
            Mathf.DeltaAngle(0.0f, diff.eulerAngles.y),
            Mathf.DeltaAngle(0.0f, diff.eulerAngles.z));
    }

    /// <summary>
    /// Raises the matching action, then AnyButtonPressed for every press, including buttons outside
    /// the switch. Subclasses can override this to change the dispatch.
    /// </summary>
    protected virtual void OnButtonPressed(OVRInput.Button button)
    {
        switch (button)
        {
            case OVRInput.Button.PrimaryIndexTrigger:
                if (PrimaryIndexTriggerPulled != null) PrimaryIndexTriggerPulled();
                break;
            case OVRInput.Button.PrimaryHandTrigger:
                if (PrimaryHandTriggerPulled != null) PrimaryHandTriggerPulled();
                break;
            case OVRInput.Button.One:
                if (ButtonOnePressed != null) ButtonOnePressed();
                break;
            case OVRInput.Button.Two:
                if (ButtonTwoPressed != null) ButtonTwoPressed();
                break;
            case OVRInput.Button.Three:
                if (ButtonThreePressed != null) ButtonThreePressed();
                break;
            case OVRInput.Button.Four:
                if (ButtonFourPressed != null) ButtonFourPressed();
                break;
            case OVRInput.Button.Start:
                if (ButtonStartPressed != null) ButtonStartPressed();
                break;
        }

        OnAnyButtonPressed();
    }

    /// <summary>
    /// Mirrors OnButtonPressed, but raises no catch-all action on release.
    /// </summary>
    protected virtual void OnButtonReleased(OVRInput.Button button)
    {
        switch (button)
        {
            case OVRInput.Button.PrimaryIndexTrigger:
                if (PrimaryIndexTriggerReleased != null) PrimaryIndexTriggerReleased();
                break;
            case OVRInput.Button.PrimaryHandTrigger:
                if (PrimaryHandTriggerReleased != null) PrimaryHandTriggerReleased();
                break;
            case OVRInput.Button.One:
                if (ButtonOneReleased != null) ButtonOneReleased();
                break;
            case OVRInput.Button.Two:
                if (ButtonTwoReleased != null) ButtonTwoReleased();
                break;
            case OVRInput.Button.Three:
                if (ButtonThreeReleased != null) ButtonThreeReleased();
                break;
            case OVRInput.Button.Four:
                if (ButtonFourReleased != null) ButtonFourReleased();
                break;
            case OVRInput.Button.Start:
                if (ButtonStartReleased != null) ButtonStartReleased();
                break;
        }
    }

    protected virtual void OnAnyButtonPressed()
    {
        if (AnyButtonPressed != null) AnyButtonPressed();
    }
}
