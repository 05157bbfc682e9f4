using log4net;

using UnityEngine;

using Assets.Scripts.Input;
using Assets.Scripts.Platform;
using Assets.Scripts.Settings;

using BombGame;

using InControl;

public class GamepadControls : AbstractControls
{
	protected static ILog logger = LogManager.GetLogger("Input");

	public float RotateSpeed = 9f;
	public float TiltSpeed = 12f;
	public float TiltLimitDegrees = 95f;
	public float SnapBackTiltSpeed = 6f;
	public float BaseViewRotateSpeed = 5f;

	protected bool initialized;
	public bool Initialized { get { return initialized; } }

	protected bool firstFrameOfNewGamepad;
	protected const float MIN_TIME_BETWEEN_DEVICE_SWITCH = 0.5f;
	protected float timeSinceLastButtonPress;

	protected bool isButtonHeld;

	// Used for inspection rotation.
	protected bool inspecting;
	protected float inspectSnapTimer;
	protected float inspectSnapTimerDuration = 1f;
	protected Quaternion startInspectRotation = Quaternion.identity;

	// Used to scale camera turning velocity when using the right stick.
	protected float horizontalViewRotValue;
	protected float verticalViewRotValue;

	// Stored objects for later use.
	protected InteractiveObject currentMouseInteractiveObject;
	protected Direction currentDirection;
	protected SelectableManager selectableManager;
	protected KTInputManager inputManager;

	// List of controls we want to listen to.
	protected DefuserActions actions;

	void Start()
	{
		currentDirection = Direction.None;
		isButtonHeld = false;
		selectableManager = KTInputManager.Instance.SelectableManager;
		inputManager = KTInputManager.Instance;

		// Initialize controls.
		actions = new DefuserActions();

		// Bind all the default bindings.
		actions.ChangeSelectionLeft.AddDefaultBinding(InputControlType.DPadLeft);
		actions.ChangeSelectionLeft.AddDefaultBinding(InputControlType.LeftStickLeft);

		actions.ChangeSelectionUp.AddDefaultBinding(InputControlType.DPadUp);
		actions.ChangeSelectionUp.AddDefaultBinding(InputControlType.LeftStickUp);

		actions.ChangeSelectionRight.AddDefaultBinding(InputControlType.DPadRight);
		actions.ChangeSelectionRight.AddDefaultBinding(InputControlType.LeftStickRight);

		actions.ChangeSelectionDown.AddDefaultBinding(InputControlType.DPadDown);
		actions.ChangeSelectionDown.AddDefaultBinding(InputControlType.LeftStickDown);

		actions.RotateLeft.AddDefaultBinding(InputControlType.RightStickLeft);
		actions.RotateUp.AddDefaultBinding(InputControlType.RightStickUp);
		actions.RotateRight.AddDefaultBinding(InputControlType.RightStickRight);
		actions.RotateDown.AddDefaultBinding(InputControlType.RightStickDown);

		InputControlType primaryButton = AbstractPlatformUtil.Instance.SwapControllerButtons() ? InputControlType.Action2 : InputControlType.Action1;
		InputControlType secondaryButton = AbstractPlatformUtil.Instance.SwapControllerButtons() ? InputControlType.Action1 : InputControlType.Action2;

		actions.Select.AddDefaultBinding(primaryButton);
		actions.Deselect.AddDefaultBinding(secondaryButton);
		actions.Menu.AddDefaultBinding(InputControlType.Start);

		// Mobile devices should have this e.g. to open the menu.
		actions.Menu.AddDefaultBinding(InputControlType.Options);

		// Nintendo system devices will have this to open the menu.
		actions.Menu.AddDefaultBinding(InputControlType.Plus);
		actions.Menu.AddDefaultBinding(InputControlType.Menu);

		if (AbstractPlatformUtil.Instance.IsInspectRotationSupported())
		{
			actions.InspectToggle.AddDefaultBinding(InputControlType.LeftTrigger);
			actions.InspectToggle.AddDefaultBinding(InputControlType.RightTrigger);
			actions.InspectToggle.AddDefaultBinding(InputControlType.LeftBumper);
			actions.InspectToggle.AddDefaultBinding(InputControlType.RightBumper);
        }
		else
		{
			actions.LookAroundToggle.AddDefaultBinding(InputControlType.LeftTrigger);
			actions.LookAroundToggle.AddDefaultBinding(InputControlType.RightTrigger);
			actions.LookAroundToggle.AddDefaultBinding(InputControlType.LeftBumper);
			actions.LookAroundToggle.AddDefaultBinding(InputControlType.RightBumper);
		}

		if (KTInputManager.CurrentDevice != InputDevice.Null && KTInputManager.CurrentDevice != null)
        {
			SetDevice(KTInputManager.CurrentDevice);
        }

		initialized = true;
	}

	public void SetDevice(InputDevice device)
    {
        actions.Device = device;
    }

	public void ClearInputState()
	{
		actions.ClearInputState();
	}

	void Update()
	{
		KTInputManager.Instance.UpdateVibrate();

		if (inputManager.IsActiveController(this))
		{
			if (!AbstractPlatformUtil.Instance.IsVRMode() && InputManager.ActiveDevice != KTInputManager.CurrentDevice)
            {
				if (AbstractPlatformUtil.Instance.ImmediateControlsSwitch())
                {
					// On a platform that wants to switch controls immediately, verify the device is not disconnected before changing it.
					InputDevice previousDevice = KTInputManager.CurrentDevice;
					// Switches only when the previous device shows no stick, button, trigger or
					// menu input this frame, so a device still in use is not replaced.
					if (!(previousDevice.LeftStick.Value != Vector2.zero ||
						previousDevice.RightStick.Value != Vector2.zero ||
						previousDevice.AnyButtonWasPressed ||
						previousDevice.AnyButtonIsPressed ||
						previousDevice.DPad.WasPressed || previousDevice.DPad.IsPressed ||
						previousDevice.LeftStickButton.WasPressed || previousDevice.LeftStickButton.IsPressed ||
						previousDevice.RightStickButton.WasPressed || previousDevice.RightStickButton.IsPressed ||
						previousDevice.LeftBumper.WasPressed || previousDevice.LeftBumper.IsPressed ||
						previousDevice.RightBumper.WasPressed || previousDevice.RightBumper.IsPressed ||
						previousDevice.LeftTrigger.WasPressed || previousDevice.LeftTrigger.IsPressed ||
						previousDevice.RightTrigger.WasPressed || previousDevice.RightTrigger.IsPressed ||
						previousDevice.GetControl(InputControlType.Plus).WasPressed || previousDevice.GetControl(InputControlType.Plus).IsPressed ||
						previousDevice.GetControl(InputControlType.Minus).WasPressed || previousDevice.GetControl(InputControlType.Minus).IsPressed ||
						previousDevice.GetControl(InputControlType.Options).WasPressed || previousDevice.GetControl(InputControlType.Options).IsPressed ||
						previousDevice.GetControl(InputControlType.Share).WasPressed || previousDevice.GetControl(InputControlType.Share).IsPressed ||
						previousDevice.GetControl(InputControlType.Menu).WasPressed || previousDevice.GetControl(InputControlType.Menu).IsPressed ||
						previousDevice.GetControl(InputControlType.View).WasPressed || previousDevice.GetControl(InputControlType.View).IsPressed))
					{
						logger.Debug("Current device changed by InControl through immediate device changing!");
						KTInputManager.Instance.SetCurrentDevice(InputManager.ActiveDevice);
						timeSinceLastButtonPress = 0;
					}
				}
				else
				{
					InputControl button = AbstractPlatformUtil.Instance.SwapControllerButtons() ? InputManager.ActiveDevice.Action2 : InputManager.ActiveDevice.Action1;
					// Requires half a second without a button press on the current device, so a
					// stray press on another pad cannot take over mid-action.
					if (timeSinceLastButtonPress > MIN_TIME_BETWEEN_DEVICE_SWITCH && button.WasPressed)
					{
						logger.Debug("Current device changed by Action1 press on a device that is not the current device!");
						KTInputManager.Instance.SetCurrentDevice(InputManager.ActiveDevice);
						timeSinceLastButtonPress = 0;
						// The switching frame and the next are skipped, so the press that claimed
						// the device is not also read as a Select.
						firstFrameOfNewGamepad = true;
						return;
					}
				}
			}

			// Drops the first frame after a switch by Action1 press, then resumes normal handling.
			if (firstFrameOfNewGamepad)
			{
				firstFrameOfNewGamepad = false;
				return;
			}

			// Handle the look around toggle.
			bool lookingAround = false;
			if (SceneManager.Instance != null && SceneManager.Instance.PlayerController.CameraRig.SupportsCameraGlance())
			{
				lookingAround = actions.LookAroundToggle.IsPressed;
				// With the toggle held the right stick drives the camera; otherwise the view only
				// eases back to centre.
				HandleViewRotation(!lookingAround);
			}

			// Handle the inspect rotation toggle.
			HandleInspectRotation();

			float horizontal = actions.Rotate.X;
			float vertical = actions.Rotate.Y;

			// While the bomb is turning to a focus target, stick rotation is skipped so the two do
			// not fight.
			if (!selectableManager.IsRotatingToFocus())
			{
				float rightStickHorizontal = lookingAround ? 0f : horizontal;
				float rightStickVertical = lookingAround ? 0f : vertical;
				HandleFreeHorizontalSnapVerticalRotation(rightStickHorizontal, rightStickVertical);
			}

			// Change the orientation of the controls to face the correct side if trying to interact with buttons or swap ports.
			selectableManager.HandleFaceSelection();

			float vert = actions.ChangeSelection.Y;
			float hor = actions.ChangeSelection.X;

			Direction direction = InputUtil.GetDirection(vert, hor);

			// Fires only on a change of direction, so holding the stick moves the selection once,
			// not every frame.
			if (direction != currentDirection && direction != Direction.None)
			{
				selectableManager.HandleDirectionChange(direction, true);
				logger.DebugFormat("Selecting based on direction input (dir: {0}, curDir: {1})", direction, currentDirection);
			}

			// Handle giving directional input while something is selected e.g. analog port rotation.
			if (KTInputManager.Instance.GetCurrentSelectable() != null)
			{
				inputManager.GetCurrentSelectable().HandleAnalog(hor, vert);
			}

			currentDirection = direction;

			// If selecting, start the interact timer, and begin the interaction on the selectable.
			if (actions.Select.WasPressed)
			{
				isButtonHeld = true;
				selectableManager.HandleInteract();
			}

			// If the interact button was released while holding a selectable, end the selectable's interact.
			if (actions.Select.WasReleased)
			{
				isButtonHeld = false;
				if (inputManager.GetCurrentSelectable() != null)
				{
					inputManager.GetCurrentSelectable().OnInteractEnded();
				}
			}

			// If deselecting, set the mouse to not hold the button down.
			if (actions.Deselect.WasPressed)
			{
				isButtonHeld = false;
				selectableManager.HandleCancel();
			}

			// Handle button presses updates.
			if (KTInputManager.CurrentDevice.AnyButton.IsPressed)
			{
				timeSinceLastButtonPress = 0;
			}
			else
			{
				timeSinceLastButtonPress += Time.deltaTime;
			}
		}
		else
		{
			// Switch control and current device to this controller if desired button is pressed.
			InputControl button = AbstractPlatformUtil.Instance.SwapControllerButtons() ? InputManager.ActiveDevice.Action2 : InputManager.ActiveDevice.Action1;
			bool selectButtonPressed = button.WasPressed;
			InputControl secondaryButton = AbstractPlatformUtil.Instance.SwapControllerButtons() ? InputManager.ActiveDevice.Action1 : InputManager.ActiveDevice.Action2;
			// Some platforms also let the secondary button claim control from another control
			// scheme.
			selectButtonPressed |= AbstractPlatformUtil.Instance.AllowGamepadAction2ButtonForControlsSwitch() && secondaryButton.WasPressed;
			if (selectButtonPressed)
			{
				KTInputManager.Instance.SetControlType(ControlType.Gamepad);
				KTInputManager.Instance.SetCurrentDevice(InputManager.ActiveDevice);
			}
		}
	}

	/// <summary>
	/// For the inspect rotation, instantly start the rotation with the head angle at the time of start, rotating the controls when the head moves.
	/// Once the button is released, snap back the controls with a slow lerp.
	/// </summary>
	void HandleInspectRotation()
    {
		if (SceneManager.Instance != null)
        {
			PlayerController playerController = SceneManager.Instance.PlayerController;
			Transform controlsTransform = selectableManager.ControlsInspectTransform;

			if (actions.InspectToggle.WasPressed)
            {
				inspecting = true;
				Quaternion resetRotation = playerController.ResetInspectRotation();
				// Stores the head rotation relative to the current controls rotation, so the first
				// held frame keeps the controls where they were.
				startInspectRotation = Quaternion.Inverse(controlsTransform.localRotation) * resetRotation;
				inspectSnapTimer = 0;
            }

			if (actions.InspectToggle.IsPressed && inspecting)
            {
				if (playerController.IsInspectRotationReady)
                {
					Quaternion targetRotation = playerController.InspectRotation * Quaternion.Inverse(startInspectRotation);
					controlsTransform.localRotation = targetRotation;
				}
			}
            else
            {
				inspecting = false;
				// Runs every frame while the toggle is not held; the timer caps the snap back at
				// one second, after which the rotation is left alone.
				if (inspectSnapTimer < inspectSnapTimerDuration)
                {
					inspectSnapTimer += Time.deltaTime;
					// The lerp fraction grows with the timer and reaches 1 at the end, so the
					// controls end exactly at identity.
					controlsTransform.localRotation = Quaternion.Lerp(controlsTransform.localRotation, Quaternion.identity, inspectSnapTimer / inspectSnapTimerDuration);
                }
            }
        }
    }

	/// <summary>
	/// The right stick horizontal axis rotates the bomb about its center, while right stick vertical axis
	/// tilts the bomb in a way that will allow the player to rotate ports. Upon release, controls snap
	/// back to the nearest 90 degree multiple about their center.
	/// </summary>
	void HandleFreeHorizontalSnapVerticalRotation(float rightStickHorizontal, float rightStickVertical)
	{
		float invertMultipler = 1f;
		if (PlayerSettingsManager.Instance != null && PlayerSettingsManager.Instance.Initialized)
		{
			invertMultipler = PlayerSettingsManager.Instance.PlayerSettings.InvertTiltControls ? -1: 1;
		}

		// Full stick gives the limit angle: a value of 1 gives 95 degrees, or -95 with inverted
		// tilt.
		float tildAngle = rightStickVertical * TiltLimitDegrees * invertMultipler;

		// On the back face the tilt sign flips so pushing up still tilts the visible face upward.
		float expectedFaceAngle = tildAngle * (selectableManager.StartedOnBackFace() ? -1 : 1);
		Vector3 cachedTiltAngles = selectableManager.GetHeldObjectTiltEulerAngles();
		cachedTiltAngles.x = Mathf.Lerp(cachedTiltAngles.x, expectedFaceAngle, TiltSpeed * Time.deltaTime);

		// Set the camera's turning angle to the analog stick's horizontal value.
		float turningVelocity = rightStickHorizontal * RotateSpeed * Time.deltaTime * 60f;

		// Apply the turning dependent on how many degrees left or right the Z channel is.
		float cachedZSpin = selectableManager.GetZSpin();
		float origZSpin = cachedZSpin;
		cachedZSpin -= turningVelocity;

		// Wrap around if either bound is passed.
		if (cachedZSpin > 360)
		{
			cachedZSpin -= 360;
		}
		else if (cachedZSpin < 0)
		{
			cachedZSpin += 360;
		}

		// Cause the rotation to stick while holding a button, instead of being able to go all the way around.
		if (isButtonHeld)
		{
			// While a button is held the spin stays near the active face: 290 to 360 or 0 to 70 on
			// the front, 110 to 250 otherwise.
			if (selectableManager.GetActiveFace() == FaceEnum.Front)
			{
				if (cachedZSpin > 270f)
				{
					cachedZSpin = Mathf.Clamp(cachedZSpin, 350f - 60f, 360f);
				}
				else if (cachedZSpin < 90f + 10f)
				{
					cachedZSpin = Mathf.Clamp(cachedZSpin, 0f, 70f);
				}
			}
			else
			{
				cachedZSpin = Mathf.Clamp(cachedZSpin, 90f + 20f, 270f - 20f);
			}
		}

		selectableManager.SetZSpin(cachedZSpin);

		// Now clamp the vertical rotation.
		cachedTiltAngles.x = Mathf.Clamp(cachedTiltAngles.x, -TiltLimitDegrees, TiltLimitDegrees);
		// Offsets the tilt Z by the same spin change, so the held object's roll follows the spin.
		cachedTiltAngles.z -= (origZSpin - cachedZSpin);  // Keep the z look the same as we rotate up and down.
		selectableManager.SetHeldObjectTiltEulerAngles(cachedTiltAngles);

		Quaternion controlRotation = Quaternion.Euler(cachedTiltAngles);
		selectableManager.SetControlsRotation(selectableManager.GetBaseHeldObjectTransform().rotation * controlRotation);
	}

	/// <summary>
	/// The right stick rotates the camera independent of the actual controls.
	/// </summary>
	protected void HandleViewRotation(bool onlyRecenter)
	{
		if (SceneManager.Instance != null)
		{
			float rotationH = onlyRecenter ? 0 : actions.Rotate.X;
			float rotationV = onlyRecenter ? 0 : actions.Rotate.Y * -1f;  // Invert the vertical axis.

			// Each axis is eased from its previous value toward the stick input, so the camera
			// speeds up and slows down smoothly.
			horizontalViewRotValue = CameraGlance.CalculateAxis(horizontalViewRotValue, rotationH, BaseViewRotateSpeed);
			verticalViewRotValue = CameraGlance.CalculateAxis(verticalViewRotValue, rotationV, BaseViewRotateSpeed);
			SceneManager.Instance.PlayerController.RotateCamera(horizontalViewRotValue, verticalViewRotValue);
		}
	}

	/// <summary>
	/// Create an interaction punch.
	/// </summary>
	public void AddInteractionPunch(Vector3 pointOfContact, AbstractHapticUtil.HapticType hapticType,
		float punchAmplitudeModifier = 1f, float punchDuration = 0.75f, float punchOscillationPeriod = 0.3f)
	{
		if (selectableManager.GetCurrentFloatingHoldable() != null)
		{
			// A modifier of 1 gives an amplitude of 5, matching the vibration strength below.
			float basePunchAmplitude = 5f;
			float punchAmplitude = basePunchAmplitude * punchAmplitudeModifier;
			selectableManager.GetCurrentFloatingHoldable().AddInteractionPunch(pointOfContact, punchAmplitude, punchDuration, punchOscillationPeriod);
		}

		KTInputManager.Instance.Vibrate(hapticType, punchAmplitudeModifier * 5f);
	}

	#region AbstractControls Implementations
	public override void ResetRotation()
	{
	}

	public override bool ShouldPushFloatingHoldablesBackFromCamera()
	{
		return true;
	}

	public override bool HighlightOnInteraction()
	{
		return true;
	}

	public override bool MenuActionPressed()
	{
		return actions.Menu.WasPressed;
	}
	#endregion
}
