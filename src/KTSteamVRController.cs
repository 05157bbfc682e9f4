/*
 * Bridges a SteamVR tracked controller to KTTrackedController. Start subscribes to SteamVR click
 * events and registers axis, button and haptic callbacks, so both components must be on the same
 * object. Each frame, Update passes on the device's velocities, converted through the parent
 * transform, and keeps the render model's index in step. Haptic events start coroutines that pulse
 * the touchpad once per frame for a set duration.
 */
using Assets.Scripts.Input;
using UnityEngine;
using System.Collections;

/// <summary>
/// Wrapper around the SteamVR_TrackedController class to bridge to KTTrackedController
/// </summary>
public class KTSteamVRController : MonoBehaviour 
{	
	public GameObject ControllerTop;
    public KTSteamRenderModel RenderModel;
    
	public float HapticInteractDuration = 0.1f;
    public float HapticGrabDuration = 0.12f;
    public float HapticInteractSelectionDuration = 0.05f;
    public float HapticHoldableSelectionDuration = 0.075f;
    public float HapticBreakingDuration = 0.075f;
    public float HapticBreakForceDuration = 0.1f;
    public float HapticExplosionDuration = 1.2f;

	protected SteamVR_TrackedController steamController;
    protected KTTrackedController trackedController;

    void Start()
    {
        trackedController = GetComponent<KTTrackedController>();
		steamController = GetComponent<SteamVR_TrackedController>();

		// A trigger click fires both the interact-or-grab handler and the any-button handler; a
		// pad click fires only the any-button handler.
		steamController.TriggerClicked += HandleTriggerPulled;
        steamController.TriggerUnclicked += HandleTriggerReleased;
		steamController.TriggerClicked += HandleAnyButtonPress;
		steamController.PadClicked += HandleAnyButtonPress;
		
		steamController.MenuButtonClicked += HandleMenuButtonPressed;
		steamController.MenuButtonUnclicked += HandleMenuButtonReleased;

        trackedController.OnGetAxis += GetAxis;
        trackedController.OnGetButtonState += GetButtonState;
        trackedController.OnHapticEvent += HandleHapticEvent;
    }

    void Update()
    {
		// The device is looked up by the controller's current index every frame, so a change of
		// index takes effect on the next frame.
		var device = SteamVR_Controller.Input((int)steamController.controllerIndex);

        if(RenderModel != null)
        {
            RenderModel.index = (SteamVR_TrackedObject.EIndex)(int)steamController.controllerIndex;
        }

        Vector3 velocity = device.velocity;
        Vector3 angularVelocity = device.angularVelocity;

        // Adjust velocities for any parent transforms
        Transform parentTransform = transform.parent;
        // TransformVector applies the parent's rotation and scale, treating the device velocities
        // as local to the parent and yielding world-space values.
        if (parentTransform != null)
        {
            velocity = parentTransform.TransformVector(velocity);
            angularVelocity = parentTransform.TransformVector(angularVelocity);
        }

        trackedController.UpdateVelocities(velocity, angularVelocity);
    }

	private void HandleAnyButtonPress(object sender, ClickedEventArgs e)
	{
        trackedController.HandleAnyButtonPress();
	}

    private void HandleTriggerPulled(object sender, ClickedEventArgs e)
    {
        trackedController.InteractOrGrabDown();
    }

	private void HandleTriggerReleased(object sender, ClickedEventArgs e)
    {
        trackedController.InteractOrGrabReleased();
    }
	
	private void HandleMenuButtonPressed(object sender, ClickedEventArgs e)
    {
        trackedController.GrabMenuDown();
    }

    private void HandleMenuButtonReleased(object sender, ClickedEventArgs e)
    {
        trackedController.GrabMenuReleased();
    }


    private void HandleHapticEvent(AbstractHapticUtil.HapticType type, float intensity)
    {
        // Selection types vibrate at 0.2 of the intensity, Explosion at 0.85 and all others at
        // 0.5, and unlisted types use the interaction duration. For example, Grab at intensity 1
        // runs for 0.12 s at strength 0.5.
        switch (type)
        {
            case AbstractHapticUtil.HapticType.HoldableSelection:
                StartCoroutine(LongVibration(HapticHoldableSelectionDuration, 0.2f * intensity));
                break;
            case AbstractHapticUtil.HapticType.InteractiveSelection:
                StartCoroutine(LongVibration(HapticInteractSelectionDuration, 0.2f * intensity));
                break;
            case AbstractHapticUtil.HapticType.Interaction:
                StartCoroutine(LongVibration(HapticInteractDuration, 0.5f * intensity));
                break;
            case AbstractHapticUtil.HapticType.Grab:
                StartCoroutine(LongVibration(HapticGrabDuration, 0.5f * intensity));
                break;
            case AbstractHapticUtil.HapticType.Breaking:
                StartCoroutine(LongVibration(HapticBreakingDuration, 0.5f * intensity));
                break;
            case AbstractHapticUtil.HapticType.BreakEvent:
                StartCoroutine(LongVibration(HapticBreakForceDuration, 0.5f * intensity));
                break;
            case AbstractHapticUtil.HapticType.Explosion:
                StartCoroutine(LongVibration(HapticExplosionDuration, 0.85f * intensity));
                break;
            default:
                StartCoroutine(LongVibration(HapticInteractDuration, 0.5f * intensity));
                break;
        }
    }

    /// <summary>
    /// Each call runs its own coroutine, so overlapping events pulse at the same time. One pulse is
    /// sent per frame until the summed frame times reach length. Mathf.Lerp clamps strength to 0..1
    /// and maps it to a pulse of 0 to 3999 microseconds, so strength 0.5 gives 1999 after the cast.
    /// </summary>
    private IEnumerator LongVibration(float length, float strength)
    {
        var device = SteamVR_Controller.Input((int)steamController.controllerIndex);
        for(float t = 0; t < length; t += Time.deltaTime)
        {
            device.TriggerHapticPulse((ushort)Mathf.Lerp(0, 3999, strength), Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad);
            yield return null;
        }
    }

    protected float GetAxis(KMHoldable.AxisEnum axis)
    {
        var device = SteamVR_Controller.Input((int)steamController.controllerIndex);

        switch (axis)
        {
            case KMHoldable.AxisEnum.X:
                return device.GetAxis(Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad).x;
            case KMHoldable.AxisEnum.Y:
                return device.GetAxis(Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad).y;
            case KMHoldable.AxisEnum.Grip:
                // Grip is digital here: 1 while gripped, otherwise 0.
                return steamController.gripped ? 1f : 0f;
            case KMHoldable.AxisEnum.Z:
                // The trigger's analog value is read from the X component of its axis.
                return device.GetAxis(Valve.VR.EVRButtonId.k_EButton_SteamVR_Trigger).x;
        }

        // Any axis not listed reads 0.
        return 0f;
    }

    protected bool GetButtonState(KMHoldable.ButtonEnum button)
    {
        switch (button)
        {
            case KMHoldable.ButtonEnum.Grip:
                // The Grip state comes from the menu button, which matches the menu click handlers
                // that call GrabMenuDown; Menu always reads false.
                return steamController.menuPressed;
            case KMHoldable.ButtonEnum.Menu:
                return false;
            case KMHoldable.ButtonEnum.Touchpad:
                return steamController.padPressed;
        }

        return false;
    }
}
