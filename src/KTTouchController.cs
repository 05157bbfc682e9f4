/*
 * Adapts an Oculus Touch device to KTTrackedController. Start wires the index trigger to interact,
 * the hand trigger to grab, and button one or Start to the grab menu. It also registers axis,
 * button and haptic callbacks and builds a table of haptic clips. Update feeds velocities to the
 * tracked controller and drives the hand model's Animator from the buttons, joystick and triggers.
 * Rendering stays off until the controller's pitch first changes.
 */
using Assets.Scripts.Input;
using System.Collections.Generic;
using UnityEngine;

public class KTTouchController : MonoBehaviour
{
    protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(KTTouchController));

    public GameObject TouchDeviceModel;

    public HapticCurve HapticClip_HoldableSelection;
    public HapticCurve HapticClip_InteractiveSelection;

    public HapticCurve HapticClip_Interaction;
    public HapticCurve HapticClip_Grab;
    public HapticCurve HapticClip_BreakForce;
    public HapticCurve HapticClip_Explosion;

    protected KTOculusTouchDevice oculusTouchDevice;
    protected KTTrackedController trackedController;
    protected Animator touchDeviceAnimator;
    protected Dictionary<AbstractHapticUtil.HapticType, OVRHapticsClip> hapticClips;
    /// <summary>
    /// A ten-sample buffer that is reused for each Breaking pulse.
    /// </summary>
    private byte[] haptics = new byte[10];
    /// <summary>
    /// Captured in Start and never updated, so motion is always judged against the starting pose.
    /// </summary>
    protected Quaternion lastRotation;
    protected bool hasStartedTracking = false;

    protected void Start()
    {
        // Save reference to touch device
        trackedController = GetComponent<KTTrackedController>();
        oculusTouchDevice = GetComponent<KTOculusTouchDevice>();

        // Save animator component
        touchDeviceAnimator = TouchDeviceModel.GetComponent<Animator>();

        oculusTouchDevice.PrimaryIndexTriggerPulled += HandleIndexTriggerPulled;
        oculusTouchDevice.PrimaryIndexTriggerReleased += HandleIndexTriggerReleased;
        oculusTouchDevice.PrimaryHandTriggerPulled += HandleHandTriggerPulled;
        oculusTouchDevice.PrimaryHandTriggerReleased += HandleHandTriggerReleased;
        oculusTouchDevice.ButtonOnePressed += HandleButtonOnePressed;
        oculusTouchDevice.ButtonOneReleased += HandleButtonOneReleased;
        // The Start button reuses button one's handlers, so either button drives the grab menu.
        oculusTouchDevice.ButtonStartPressed += HandleButtonOnePressed;
        oculusTouchDevice.ButtonStartReleased += HandleButtonOneReleased;
        // Any-button presses go straight to the tracked controller without a local handler.
        oculusTouchDevice.AnyButtonPressed += trackedController.HandleAnyButtonPress;

        trackedController.OnGetAxis += GetAxis;
        trackedController.OnGetButtonState += GetButtonState;
        trackedController.OnHapticEvent += HandleHapticEvent;

        lastRotation = transform.rotation;
        hasStartedTracking = false;
        // Stays hidden until EnableRenderersAfterMotionDetected sees a rotation, so a controller
        // that has not moved is not drawn.
        trackedController.DisableAllRendering();

        // Create the haptics clips
        hapticClips = new Dictionary<AbstractHapticUtil.HapticType, OVRHapticsClip>();
        hapticClips.Add(AbstractHapticUtil.HapticType.HoldableSelection, HapticCurve.CreateOVRHapticsClipFromCurve(HapticClip_HoldableSelection));
        hapticClips.Add(AbstractHapticUtil.HapticType.InteractiveSelection, HapticCurve.CreateOVRHapticsClipFromCurve(HapticClip_InteractiveSelection));
        hapticClips.Add(AbstractHapticUtil.HapticType.Interaction, HapticCurve.CreateOVRHapticsClipFromCurve(HapticClip_Interaction));
        hapticClips.Add(AbstractHapticUtil.HapticType.Grab, HapticCurve.CreateOVRHapticsClipFromCurve(HapticClip_Grab));
        hapticClips.Add(AbstractHapticUtil.HapticType.BreakEvent, HapticCurve.CreateOVRHapticsClipFromCurve(HapticClip_BreakForce));
        hapticClips.Add(AbstractHapticUtil.HapticType.Explosion, HapticCurve.CreateOVRHapticsClipFromCurve(HapticClip_Explosion));

        hapticClips.Add(AbstractHapticUtil.HapticType.SettingsToggle, HapticCurve.CreateOVRHapticsClipFromCurve(HapticClip_Interaction));
        hapticClips.Add(AbstractHapticUtil.HapticType.ButtonHold, HapticCurve.CreateOVRHapticsClipFromCurve(HapticClip_Interaction));
        hapticClips.Add(AbstractHapticUtil.HapticType.ButtonRelease, HapticCurve.CreateOVRHapticsClipFromCurve(HapticClip_Interaction));
        hapticClips.Add(AbstractHapticUtil.HapticType.DossierPress, HapticCurve.CreateOVRHapticsClipFromCurve(HapticClip_Interaction));
        hapticClips.Add(AbstractHapticUtil.HapticType.KeypadButton, HapticCurve.CreateOVRHapticsClipFromCurve(HapticClip_Interaction));
        hapticClips.Add(AbstractHapticUtil.HapticType.SimonButton, HapticCurve.CreateOVRHapticsClipFromCurve(HapticClip_Interaction));
        hapticClips.Add(AbstractHapticUtil.HapticType.WireSnip, HapticCurve.CreateOVRHapticsClipFromCurve(HapticClip_Interaction));
        hapticClips.Add(AbstractHapticUtil.HapticType.SpringedSwitch, HapticCurve.CreateOVRHapticsClipFromCurve(HapticClip_Interaction));
        hapticClips.Add(AbstractHapticUtil.HapticType.ToggleSwitch, HapticCurve.CreateOVRHapticsClipFromCurve(HapticClip_Interaction));
        hapticClips.Add(AbstractHapticUtil.HapticType.BombBinderButton, HapticCurve.CreateOVRHapticsClipFromCurve(HapticClip_Interaction));
        hapticClips.Add(AbstractHapticUtil.HapticType.Stamp, HapticCurve.CreateOVRHapticsClipFromCurve(HapticClip_Interaction));
    }

    protected void Update()
    {
        // Skipped once tracking has started, so the rotation check runs only until the first pitch
        // change.
        if (!hasStartedTracking)
        {
            EnableRenderersAfterMotionDetected();
        }

        // Update device's velocities
        trackedController.UpdateVelocities(oculusTouchDevice.Velocity, oculusTouchDevice.AngularVelocity);

        // Buttons
        touchDeviceAnimator.SetFloat("Button 1", oculusTouchDevice.Button1 ? 1f : 0f);
        touchDeviceAnimator.SetFloat("Button 2", oculusTouchDevice.Button2 ? 1f : 0f);

        // Joystick
        Vector2 joystickVec = oculusTouchDevice.Joystick;
        touchDeviceAnimator.SetFloat("Joy X", joystickVec.x);
        touchDeviceAnimator.SetFloat("Joy Y", joystickVec.y);

        // Triggers
        touchDeviceAnimator.SetFloat("Grip", oculusTouchDevice.GripTrigger);
        touchDeviceAnimator.SetFloat("Trigger", oculusTouchDevice.Trigger);
    }

    protected void EnableRenderersAfterMotionDetected()
    {
        if (!hasStartedTracking)
        {
            // Once this device has rotated along the X axis, consider it trackable
            if (lastRotation.eulerAngles.x != transform.rotation.eulerAngles.x)
            {
                hasStartedTracking = true;
                trackedController.EnableAllRendering();
            }
        }
    }

    protected void HandleIndexTriggerPulled()
    {
        // The index trigger maps only to interact and the hand trigger only to grab, unlike the
        // SteamVR controller, where one trigger does both.
        trackedController.InteractDown();
    }

    protected void HandleIndexTriggerReleased()
    {
        trackedController.InteractReleased();
    }

    protected void HandleHandTriggerPulled()
    {
        trackedController.GrabDown();
    }

    protected void HandleHandTriggerReleased()
    {
        trackedController.GrabReleased();
    }

    protected void HandleButtonOnePressed()
    {
        trackedController.GrabMenuDown();
    }

    protected void HandleButtonOneReleased()
    {
        trackedController.GrabMenuReleased();
    }

    private void HandleHapticEvent(AbstractHapticUtil.HapticType hapticType, float intensity)
    {
        if (hapticType == AbstractHapticUtil.HapticType.Breaking)
        {
			// Builds 10 samples in which every third one (indices 0, 3, 6 and 9) is silent and the
			// rest are the intensity scaled to 0..255; for example, intensity 0.5 gives 127 after
			// truncation.
			for (int i = 0; i < 10; i++)
            {
                haptics[i] = (byte)(i % 3 == 0 ? 0f : (intensity * 255f));
            }
            oculusTouchDevice.MixHapticsClip(new OVRHapticsClip(haptics, 10));
        }
        else if(hapticClips.ContainsKey(hapticType))
        {
            // Each other known type plays its prebuilt clip, mixed through the device.
            oculusTouchDevice.MixHapticsClip(hapticClips[hapticType]);
        }
        else
        {
            // Types missing from the table are logged as errors and produce no vibration.
            logger.ErrorFormat("No haptics clip defined for haptic event: {0}", hapticType);
        }
    }

    protected float GetAxis(KMHoldable.AxisEnum axis)
    {
        Vector2 joystick = oculusTouchDevice.Joystick;

        switch (axis)
        {
            case KMHoldable.AxisEnum.X:
                return joystick.x;
            case KMHoldable.AxisEnum.Y:
                return joystick.y;
            case KMHoldable.AxisEnum.Grip:
                // Unlike the SteamVR controller, Grip is analog here and passes the hand trigger's
                // value straight through.
                return oculusTouchDevice.GripTrigger;
            case KMHoldable.AxisEnum.Z:
                return oculusTouchDevice.Trigger;
        }

        // Any axis not listed reads 0.
        return 0f;
    }

    protected bool GetButtonState(KMHoldable.ButtonEnum button)
    {
        switch (button)
        {
            case KMHoldable.ButtonEnum.Grip:
                // Grip reads button one, Menu reads button two and Touchpad reads the joystick
                // click.
                return oculusTouchDevice.Button1;
            case KMHoldable.ButtonEnum.Menu:
                return oculusTouchDevice.Button2;
            case KMHoldable.ButtonEnum.Touchpad:
                return oculusTouchDevice.ButtonJoystick;
        }

        return false;
    }
}
