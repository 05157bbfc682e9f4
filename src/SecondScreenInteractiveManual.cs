/*
 * Drives the second screen's manual through four states: Loading, waiting for the primary player's
 * input, waiting for a second-screen device, and showing the manual. OnEnable picks the starting
 * state from the current load and device status, Update polls each state for the condition that
 * advances it, and ChangeState swaps which of the logo, instructions and manual are visible. The
 * manual is instantiated under this object and shares the second-screen SelectableManager. Loading
 * overlay events fade a local image in and out.
 */
using System.Collections.Generic;
using InControl;
using UnityEngine;
using log4net;
using TMPro;
using Assets.Scripts.Platform;

public class SecondScreenInteractiveManual : MonoBehaviour
{
	public enum StateEnum
	{
		Loading,
		WaitingForPrimaryInput,
		WaitingForSecondScreenInput,
		SecondScreenInputAcquired
	}

	public InteractiveManual InteractiveManualPrefab;

	public InteractiveManual InteractiveManual { get; protected set; }

	public GameObject Logo;
	public GameObject WaitingForVRInstructions;
	public GameObject VRReadyInstructions;
	public TextMeshPro BombManualText;
	public LoadingOverlayImage LoadingOverlayImage;

	protected StateEnum currentState;

	protected static ILog logger = LogManager.GetLogger(typeof(SecondScreenInteractiveManual));

	protected void Awake()
	{
		//instance of manual
		InteractiveManual = Instantiate(InteractiveManualPrefab);
		InteractiveManual.transform.parent = transform;
		InteractiveManual.transform.localPosition = Vector3.zero;

		//need to ensure local selector is referenced
		InteractiveManual.SelectableManager = SecondScreenManager.Instance.SelectableManager;

		LoadingOverlayImage.FadeOut();
	}

	protected void Start()
	{
		// Subscribed in Start and removed in OnDestroy on the same LoadingOverlay.Instance.
		LoadingOverlay.Instance.OnLoadingOverlayEnabled += OnLoadingOverlayEnabled;
		LoadingOverlay.Instance.OnLoadingOverlayDisabled += OnLoadingOverlayDisabled;
	}

	protected void OnDestroy()
	{
		LoadingOverlay.Instance.OnLoadingOverlayEnabled -= OnLoadingOverlayEnabled;
		LoadingOverlay.Instance.OnLoadingOverlayDisabled -= OnLoadingOverlayDisabled;
	}

	public void OnEnable()
	{
		//we need to initialize our state

		if (!SecondScreenManager.Instance.IsInitialLoadComplete)
		{
			// Checks run in order, so an incomplete load wins over any input state; a single Null
			// second-screen device counts as no device assigned.
			ChangeState(StateEnum.Loading);
		}
		else if (KTInputManager.CurrentDevice == InputDevice.Null && !KTInputManager.Instance.IsMotionControlMode())
		{
			ChangeState(StateEnum.WaitingForPrimaryInput);
		}
		else if (KTInputManager.CurrentSecondScreenDevices.Count == 1 && KTInputManager.CurrentSecondScreenDevices[0] == InputDevice.Null)
		{
			ChangeState(StateEnum.WaitingForSecondScreenInput);
		}
		else
		{
			ChangeState(StateEnum.SecondScreenInputAcquired);
		}
	}

	public void ChangeState(StateEnum newState)
	{
		logger.DebugFormat("Changing state from {0} to {1}", currentState, newState);

		// On platforms that assign controllers automatically, WaitingForPrimaryInput is never
		// entered and is replaced by WaitingForSecondScreenInput, including when Update advances
		// from Loading.
		if (AbstractPlatformUtil.Instance.AutomaticallyAssignControllers() && newState == StateEnum.WaitingForPrimaryInput)
		{
			newState = StateEnum.WaitingForSecondScreenInput;
			logger.DebugFormat("No need to wait for primary input on PS4 - skipping to {0}", currentState);
		}

		currentState = newState;

		switch (currentState)
		{
			case StateEnum.Loading:
				Logo.gameObject.SetActive(true);
				InteractiveManual.gameObject.SetActive(false);
				WaitingForVRInstructions.gameObject.SetActive(false);
				VRReadyInstructions.gameObject.SetActive(false);
				break;
			case StateEnum.WaitingForPrimaryInput:
				InteractiveManual.gameObject.SetActive(false);
				Logo.gameObject.SetActive(true);

				WaitingForVRInstructions.gameObject.SetActive(true);
				VRReadyInstructions.gameObject.SetActive(false);

				Assets.Scripts.Menu.Animations.MenuAnimationHelper.CancelAndAnimateIn(WaitingForVRInstructions, null);
				break;
			case StateEnum.WaitingForSecondScreenInput:
				InteractiveManual.gameObject.SetActive(false);
				Logo.gameObject.SetActive(true);

				WaitingForVRInstructions.gameObject.SetActive(false);
				VRReadyInstructions.gameObject.SetActive(true);

				Assets.Scripts.Menu.Animations.MenuAnimationHelper.CancelAndAnimateIn(VRReadyInstructions, null);
				break;
			case StateEnum.SecondScreenInputAcquired:
				InteractiveManual.gameObject.SetActive(true);
				Logo.gameObject.SetActive(false);

				WaitingForVRInstructions.gameObject.SetActive(false);
				VRReadyInstructions.gameObject.SetActive(false);
				break;
		}
	}

	protected void Update()
	{
		switch (currentState)
		{
			case StateEnum.Loading:
				if (SecondScreenManager.Instance.IsInitialLoadComplete)
				{
					ChangeState(StateEnum.WaitingForPrimaryInput);
				}
				break;
			case StateEnum.WaitingForPrimaryInput:
				//don't transition while the loading overlay is still visible

				if (KTInputManager.CurrentDevice != InputDevice.Null || KTInputManager.Instance.IsMotionControlMode())
				{
					// Input is present but the overlay is still visible, so the instructions are
					// hidden and the transition is retried on the next frame.
					if (!LoadingOverlay.Instance.IsVisible)
					{
						ChangeState(StateEnum.WaitingForSecondScreenInput);
					}
					else
					{
						WaitingForVRInstructions.gameObject.SetActive(false);
					}
				}
				break;
			case StateEnum.WaitingForSecondScreenInput:

				if (AbstractPlatformUtil.Instance.IsControlTypeSupported(Assets.Scripts.Input.ControlType.Gamepad))
				{
					if (AbstractPlatformUtil.Instance.AutomaticallyAssignControllers())
					{
						// With auto-assigned controllers, any button on any current second-screen
						// device acquires input without changing the device list.
						bool buttonPressed = false;
						foreach (InputDevice device in KTInputManager.CurrentSecondScreenDevices)
						{
							if (device.AnyButton.WasPressed)
							{
								buttonPressed = true;
								break;
							}
						}

						if (buttonPressed)
						{
							// Each transition into the manual also selects the grid view's
							// Selectable so that input has a target.
							ChangeState(StateEnum.SecondScreenInputAcquired);
							SecondScreenManager.Instance.SelectableManager.Select(InteractiveManual.GridView.GetComponent<Selectable>(), false);
						}
					}
					else if (InputManager.ActiveDevice.AnyButton.WasPressed)
					{
						// A press on the primary device is ignored unless in motion control mode;
						// otherwise the pressing device becomes the sole second-screen device.
						if (InputManager.ActiveDevice != KTInputManager.CurrentDevice || KTInputManager.Instance.IsMotionControlMode())
						{
							KTInputManager.Instance.SetCurrentSecondScreenDevices(new List<InputDevice>() { InputManager.ActiveDevice });
							ChangeState(StateEnum.SecondScreenInputAcquired);
							SecondScreenManager.Instance.SelectableManager.Select(InteractiveManual.GridView.GetComponent<Selectable>(), false);
						}
					}
				}

				// Space works whether or not gamepads are supported; it stores a single Null
				// device, which OnEnable later reads as still waiting for a second-screen device.
				if (Input.GetKeyDown(KeyCode.Space))
				{
					KTInputManager.Instance.SetCurrentSecondScreenDevices(new List<InputDevice> { InputDevice.Null });
					ChangeState(StateEnum.SecondScreenInputAcquired);
					SecondScreenManager.Instance.SelectableManager.Select(InteractiveManual.GridView.GetComponent<Selectable>(), false);
				}
				break;
			case StateEnum.SecondScreenInputAcquired:
				break;
		}
	}

	protected void OnLoadingOverlayEnabled()
	{
		LoadingOverlayImage.FadeIn();
	}

	protected void OnLoadingOverlayDisabled()
	{
		LoadingOverlayImage.FadeOut();
	}
}
