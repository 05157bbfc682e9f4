using Assets.Scripts.Platform;
using Assets.Scripts.Input;
using log4net;
using UnityEngine;
using System.Linq;

/// <summary>
/// Handles player input as it pertains to controls on touch screen devices. In particular the class
/// describes and launches the HUD which assists the player with navigating the application.
/// </summary>
public class TouchControls : AbstractControls
{
	/// <summary>
	/// The percentage of the screen between outer border and the view rotation boundary where 
	/// the player can use the mouse to glance side to side
	/// </summary>
	public static readonly float SCREEN_BOUNDARY_PERCENT = 0.038f;
	/// <summary>
	/// Sets the period we wait to see if a touchpad two-finger action is a scroll or rotation.
	/// This introduces some lag, but the only way to distinguish between a scroll and a rotation is by their relative velocity.
	/// </summary>
	public static readonly float TOUCHPAD_SCROLL_TIMEOUT = 0.5f;

	protected static ILog logger = LogManager.GetLogger("TouchControls");

	protected SelectableManager selectableManager;
	protected Selectable currentSelectable;

	/// <summary>
	/// Larger value will cause the held object to rotate more with a given mouse movement.
	/// </summary>
	[Tooltip("Larger value will cause the held object to rotate more with a given mouse movement.")]
	public float RotateAmountModifier;
	/// <summary>
	/// Smaller value will slow down the smoothing tween. Higher value will reduce the smoothing amount by making it tween faster.
	/// </summary>
	[Tooltip("Smaller value will slow down the smoothing tween. Higher value will reduce the smoothing amount by making it tween faster.")]
	public float RotateSmoothingSpeed;
	/// <summary>
	/// Pitch rotation limit
	/// </summary>
	[Tooltip("Pitch rotation limit")]
	public float TiltLimitDegrees = 95;

	/// <summary>
	/// Speed at which the view rotates when glancing around
	/// </summary>
	public float BaseViewRotateSpeed = 5f;
	protected float verticalRotScaleFactor = 2f;

	/// <summary>
	/// The in-game cursor prefab
	/// </summary>
	public KTMouseCursor Cursor;
	/// <summary>
	/// The head-up display prefab
	/// </summary>
	public NonVRHUD NonVRHUDPrefab;
	
	protected bool isButtonHeld;
	protected float rightButtonHoldTime;
	protected bool rightButtonHeld;
	private Vector3 lastMousePosition;

	/// <summary>
	/// the HUD for use on touch devices
	/// </summary>
	protected NonVRHUD nonVRHUD;

	/// <summary>
	/// an indicator that the player is looking around the room
	/// </summary>
	protected bool viewRotMode;
	/// <summary>
	/// the current rotation of the camera along the horizontal axis
	/// </summary>
	protected float horizontalViewRotValue;
	/// <summary>
	/// the current rotation of the camera along the vertical axis
	/// </summary>
	protected float verticalViewRotValue;
	protected const float MaxRightClickHeldDelta = 30.0f;
	protected Vector2 currentRightClickHeldDelta;

	protected bool isEnabled;
	/// <summary>
	/// When true, the calculations should occur
	/// </summary>
	protected bool hasFocus;

	/// <summary>
	/// Stores the last distance the mouse moved along the x axis as a multiple of one 9th the width of the monitor
	/// </summary>
	protected float lastMouseDeltaX;
	/// <summary>
	/// Stores the last distance the mouse moved along the y axis as a multiple of one 9th the height of the monitor
	/// </summary>
	protected float lastMouseDeltaY;
	/// <summary>
	/// stores the last known width of the player's monitor in pixels
	/// </summary>
	protected int lastScreenWidth;
	/// <summary>
	/// stores the last known height of the player's monitor in pixels
	/// </summary>
	protected int lastScreenHeight;
	/// <summary>
	/// stores the last game time value that a touchpad scroll was used
	/// </summary>
	protected float lastScrollTime;
	protected const float TouchStickyAngle = 25;
	/// <summary>
	/// Calculates the tilt and rotate angles with respect to the mouse and state of the application
	/// </summary>
	protected TouchRotation TouchRotation;

	/// <summary>
	/// Returns true when a player's mouse is in one of the boundary zones along the edge of the monitor
	/// </summary>
	public bool IsOnEdge
	{
		get
		{
			// The band width comes from screen height on both axes, so left/right and top/bottom
			// zones have the same pixel width. At 1080 pixels high it is about 41 pixels.
			float boundaryPixelWidth = SCREEN_BOUNDARY_PERCENT * Screen.height;

			if (Input.mousePosition.x < boundaryPixelWidth) return true;

			if (Input.mousePosition.x > Screen.width - boundaryPixelWidth) return true;

			if (Input.mousePosition.y < boundaryPixelWidth) return true;

			if (Input.mousePosition.y > Screen.height - boundaryPixelWidth) return true;

			return false;
		}
	}

	protected void Awake() {
		selectableManager = KTInputManager.Instance.SelectableManager;
		rightButtonHeld = false;
		isButtonHeld = false;
		TouchRotation = new TouchRotation(this);

		// create the HUD and configure it to not be destroyed upon a stage transition
		nonVRHUD = Instantiate(NonVRHUDPrefab, Vector3.zero, Quaternion.identity);
		nonVRHUD.transform.localScale = Vector3.one;
		DontDestroyOnLoad(nonVRHUD.gameObject);
		hasFocus = false;
	}

	protected void Update() {
		// initialize the nonVRHUD to not show any boundaries
		nonVRHUD.BottomBarValue = 0.0f;
		nonVRHUD.TopBarValue = 0.0f;
		nonVRHUD.LeftBarValue = 0.0f;
		nonVRHUD.RightBarValue = 0.0f;
		nonVRHUD.BottomArrowValue = 0.0f;
		nonVRHUD.TopArrowValue = 0.0f;
		nonVRHUD.LeftArrowValue = 0.0f;
		nonVRHUD.RightArrowValue = 0.0f;

		// Only the active controller drives selection and rotation. Otherwise a tap release
		// switches the control type to Touch.
		if (KTInputManager.Instance.IsActiveController(this)) {
			// fire the raycast
			float mouseDeltaX = Input.mousePosition.x - lastMousePosition.x;
			float mouseDeltaY = Input.mousePosition.y - lastMousePosition.y;
			Ray ray1 = AbstractPlatformUtil.Instance.PlayerController.GetMainCamera().ScreenPointToRay(Input.mousePosition);
			Debug.DrawRay(ray1.origin, ray1.direction);
			// Bit 11 only, so the ray can hit nothing on any other layer.
			const int WorldLayers = 0x1 << 11; // World layer only
			RaycastHit hit;
			bool raycastHit = Physics.Raycast(ray1, out hit, 1000.0f, WorldLayers);

			// don't register a hit of the raycast unless a single finger is on the touchscreen
			if (Input.touchCount != 1) {
				raycastHit = false;
			}

			if (raycastHit) {
				// ignore hits on the ignored objects
				CrosshairOccluder occluder = hit.collider.GetComponent<CrosshairOccluder>();
				if (occluder != null) {
					raycastHit = false;
				}
			}

			// Raycast highlighting/selection is only allowed when the player is not in view rotation mode, and the raycast actually hit.
			bool selected = false;
			if (!IsOnEdge && !viewRotMode && raycastHit) {
				if (hit.collider.gameObject.GetComponent<SelectableArea>() != null && hit.collider.gameObject.GetComponent<SelectableArea>().Selectable != null) {
					Selectable area = hit.collider.gameObject.GetComponent<SelectableArea>().Selectable;

					// Check to make sure it's a child, since they can now be nested
					Selectable temp = area;
					Selectable previous;
					bool successful = false;
					// Walks up the parent chain until it runs out or reaches a selectable that is
					// its own parent. This stops a self-parented root from looping forever. Only
					// selectables under the current root may be selected.
					do
					{
						if (temp == KTInputManager.Instance.RootSelectable)
						{
							successful = true;
						}
						previous = temp;
						temp = temp.Parent;
					} while (temp != null && temp != previous);
					
					// If we were successfully a child, then we can be selected
					if (successful)
					{
						selected = true;
						Select(area);
					}
				}
			}

			// If we didn't select a new object, deselect all.
			if (!selected) {
				Deselect();
			}

			// No rotation input is applied while the manager is rotating to focus.
			if (!selectableManager.IsRotatingToFocus()) {
				// A held right button or any recorded touchpad scroll keeps the held object under
				// active rotation. Otherwise it settles back, unless the pitch is near the tilt
				// limit.
				if (rightButtonHeld || lastScrollTime > 0) {
					HandleTouchRotation(true, rightButtonHeld);
					if (rightButtonHeld) {
						currentRightClickHeldDelta.x += mouseDeltaX;
						currentRightClickHeldDelta.y += mouseDeltaY;
					}
				} else if (!rightButtonHeld && !ShouldTouchStick()) {
					TouchRotation.StopTouchRotation(selectableManager.GetZSpin());
					HandleTouchRotation(false, rightButtonHeld);
				}
			}

			// handle the changing faces
			selectableManager.HandleFaceSelection();

			// handle the view rotations
			HandleViewRotation(rightButtonHeld);

			bool controlKeyHeld = Input.GetKey(KeyCode.LeftControl);
			// handle interaction
			if (Input.GetMouseButtonDown(0) && !controlKeyHeld) {
				Interact();
			}
			
			if (Input.GetMouseButtonUp(0)) {
				InteractEnded();
			}
			
			// handle backing out manually using right-click
			if (Input.GetMouseButtonDown(1) || (Input.GetMouseButtonDown(0) && controlKeyHeld)) {
				rightButtonHeld = true;
				TouchRotation.StartTouchRotation(selectableManager.GetZSpin(), selectableManager.GetHeldObjectTiltEulerAngles().x);
			}

			// lastMousePosition is only refreshed while the right button is held, so the first
			// delta after a press spans the time since the last hold.
			if(rightButtonHeld)
			{
				lastMousePosition = Input.mousePosition;
				rightButtonHoldTime += Time.deltaTime;
			}

			// Releasing Left Control while the left button is still down also ends the rotation,
			// so ctrl-drag cannot outlive the modifier.
			if (Input.GetMouseButtonUp(1) || (Input.GetMouseButtonUp(0) && controlKeyHeld) || (Input.GetKeyUp(KeyCode.LeftControl) && Input.GetMouseButton(0))) {
				TouchRotation.StopTouchRotation(selectableManager.GetZSpin());
				// A release counts as a back press only when it is short (under 0.3 s) and moves
				// under 30 pixels on each axis. Longer or larger drags are treated as rotation
				// only.
				if (rightButtonHoldTime < 0.3f && Mathf.Abs(currentRightClickHeldDelta.x) < MaxRightClickHeldDelta && Mathf.Abs(currentRightClickHeldDelta.y) < MaxRightClickHeldDelta) {
					HandleBackButtonPress();
				}
				rightButtonHeld = false;
				rightButtonHoldTime = 0f;
				currentRightClickHeldDelta = Vector2.zero;
			}
		} else if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1)) {
			KTInputManager.Instance.SetControlType(ControlType.Touch);
		}
	}

	public void OnDestroy() {
		// Destroy the HUD if the module is destroyed
		if (nonVRHUD != null) {
			Destroy(nonVRHUD.gameObject);
		}
	}

	public void Select(Selectable selectable) {
		if (KTInputManager.Instance.RootSelectable != null) {
			// Re-selecting the current selectable does nothing, so HandleSelect fires only on a
			// change.
			if (selectable != currentSelectable) {
				if (currentSelectable != null) {
					currentSelectable.SetHighlight(false);
				}
				currentSelectable = selectable;
				currentSelectable.HandleSelect(true);
			}
		}
	}

	public void Deselect() {
		if (currentSelectable != null) {
			currentSelectable.SetHighlight(false);
			currentSelectable = null;
		}
	}

	public void Interact() {
		if(KTInputManager.Instance.IsActiveController(this)) {
			if(KTInputManager.Instance.RootSelectable != null) {
				if(currentSelectable != null) {
					// Highlight the object we're about to interact with
					KTInputManager.Instance.Select(currentSelectable);

					// A new interaction starts only once the previous one has ended. This prevents
					// a double HandleInteract while a press is still active.
					if(currentSelectable.HasInteractEnded)
					{
						isButtonHeld = true;
						// Handle our interaction
						KTInputManager.Instance.SelectableManager.HandleInteract();
					}
				}
			}
		}
	}

	public void InteractEnded() {
		if(KTInputManager.Instance.IsActiveController(this)) {
			// Grab the current object
			Selectable current = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();

			// Get rid of it
			if(current != null) {
				// If the pointed-at selectable is still mid-interaction, HandleInteract is sent
				// again to end it. Otherwise the manager's current selectable gets
				// OnInteractEnded.
				if(currentSelectable != null && !currentSelectable.HasInteractEnded) {
					// Highlight what we're currently pointing at so we properly end interaction
					KTInputManager.Instance.Select(currentSelectable);
					KTInputManager.Instance.SelectableManager.HandleInteract();
				} else {
					current.OnInteractEnded();
				}
			}

			isButtonHeld = false;
		} else {
			// A tap release from a non-active controller claims Touch as the control type.
			KTInputManager.Instance.SetControlType(ControlType.Touch);
		}
	}

	public void HandleBackButtonPress()
	{
		if (KTInputManager.Instance.IsActiveController(this))
		{
			isButtonHeld = false;
			selectableManager.HandleCancel();
		}
	}

	public override void ResetRotation()
	{
	}

	/// <summary>
	/// The VRControls mode does allow objects to push through the camera, however the mouse controls have the camera float at specified distance
	/// away from the holdable, because it would look too odd to see it go through the camera's near well
	/// </summary>
	/// <returns></returns>
	public override bool ShouldPushFloatingHoldablesBackFromCamera()
	{
		return true;
	}

	/// <summary>
	/// Returns true when the held object's pitch is within the sticky angle of the tilt limit, so the rotation is not settled.
	/// </summary>
	/// <returns></returns>
	private bool ShouldTouchStick()
	{
		Vector3 angles = selectableManager.GetHeldObjectTiltEulerAngles();
		float currentPitch = angles.x;
		float minPitch = -TiltLimitDegrees;
		float maxPitch = TiltLimitDegrees;

		// True within 25 degrees of either limit. With the 95 degree default, that covers pitch
		// above 70 or below -70.
		return ((maxPitch - currentPitch) < TouchStickyAngle || (currentPitch - minPitch) < TouchStickyAngle);
	}

	private void HandleTouchRotation(bool mouseInputActive, bool rightButtonHeld)
	{
		Vector3 angles = selectableManager.GetHeldObjectTiltEulerAngles();

		float currentYaw = selectableManager.GetZSpin();
		float currentPitch = angles.x;

		// limit angle change for back face
		float minYaw = float.MinValue;
		float maxYaw = float.MaxValue;

		// Yaw is bounded only while a press is held. The front face allows 70 degrees either side
		// of 0 or 360, and the back face allows 110 to 250. A front-face yaw between 100 and 270
		// stays unbounded.
		if (isButtonHeld)
		{
			if (selectableManager.GetActiveFace() == FaceEnum.Front)
			{
				// Above 270 the range runs past 360 (290 to 430), so clamping does not jump across
				// the wrap.
				if (currentYaw > 270)
				{
					minYaw = 290;
					maxYaw = 430;
				}
				else if (currentYaw < 100)
				{
					minYaw = -70;
					maxYaw = 70;
				}
			}
			else
			{
				minYaw = 110;
				maxYaw = 250;
			}
		}

		float minPitch = -TiltLimitDegrees;
		float maxPitch = TiltLimitDegrees;

		float newYaw, newPitch;
		if (mouseInputActive)
		{
			TouchRotation.UpdateTouchRotation(currentYaw, currentPitch, selectableManager.StartedOnBackFace(), minYaw, maxYaw, minPitch, maxPitch, out newYaw, out newPitch, rightButtonHeld);
		}
		else
		{
			TouchRotation.SettleTouchRotation(currentYaw, currentPitch, selectableManager.StartedOnBackFace(), minYaw, maxYaw, minPitch, maxPitch, out newYaw, out newPitch);
		}

		angles.x = newPitch;

		// need to change the zSpin according to changes in the back face creating rotations
		angles.z -= (currentYaw - newYaw);

		// rotate according to the y changes in a fashion that doesn't factor in the TargetObject's spin. this allows the TargetObject to travel around the room
		// with outcomes relative to the travel path (like when you walk through an automated door, the door doesn't break the wall and wind up
		// stuck in your view because it turned with you when you stopped right under it.)
		Quaternion relativeRotation = Quaternion.Euler(angles);

		// record rotation in case we set it differently later on when we calculate targetObject translation        
		selectableManager.SetHeldObjectTiltEulerAngles(angles);
		selectableManager.SetZSpin(newYaw);

		// The rotation is relative to the base held transform, not the spin.
		selectableManager.SetControlsRotation(selectableManager.GetBaseHeldObjectTransform().rotation * relativeRotation);
	}

	/// <summary>
	/// Consolidated method to move nonVRHUD indicators and compute camera rotation for NonVR controls.
	/// </summary>
	/// <param name="onlyRecenter"></param>
	protected void HandleViewRotation(bool onlyRecenter) {
		///////////////////////////////////////////
		// move nonvr HUD boundary indicators
		/////////////////////////////////////////// 
		// Calculate boundry pixels
		float boundaryPixelWidth = SCREEN_BOUNDARY_PERCENT * Screen.height;
		// Calculate boundary pixel borders (3.8% of screen space)

		// Left
		if (Input.mousePosition.x < (boundaryPixelWidth * 2.5f)) {
			if (Input.mousePosition.x < boundaryPixelWidth) {
				nonVRHUD.LeftArrowValue = 1.0f;
				nonVRHUD.LeftBarValue = 1.0f;
			} else {
				nonVRHUD.LeftArrowValue = 0.5f;
				nonVRHUD.LeftBarValue = 0.5f;
			}
		}

		// Right
		else if (Input.mousePosition.x > (Screen.width - (boundaryPixelWidth * 2.5f))) {
			if (Input.mousePosition.x > Screen.width - boundaryPixelWidth) {
				nonVRHUD.RightArrowValue = 1.0f;
				nonVRHUD.RightBarValue = 1.0f;
			} else {
				nonVRHUD.RightArrowValue = 0.5f;
				nonVRHUD.RightBarValue = 0.5f;
			}
		}

		// Bottom
		if (Input.mousePosition.y < (boundaryPixelWidth * 2.5f)) {
			if (Input.mousePosition.y < boundaryPixelWidth) {
				nonVRHUD.BottomArrowValue = 1.0f;
				nonVRHUD.BottomBarValue = 1.0f;
			} else {
				nonVRHUD.BottomArrowValue = 0.5f;
				nonVRHUD.BottomBarValue = 0.5f;
			}
		}

		// Top
		else if (Input.mousePosition.y > (Screen.height - (boundaryPixelWidth * 2.5f))) {
			if (Input.mousePosition.y > Screen.height - boundaryPixelWidth) {
				nonVRHUD.TopArrowValue = 1.0f;
				nonVRHUD.TopBarValue = 1.0f;
			} else {
				nonVRHUD.TopArrowValue = 0.5f;
				nonVRHUD.TopBarValue = 0.5f;
			}
		}

		///////////////////////////////////////////////////////////////////////////////////////
		// camera rotation update begin
		///////////////////////////////////////////////////////////////////////////////////////

		bool isMouseOnEdge = IsOnEdge;

		// if the mouse is on the edge of the monitor, set the viewRotMode to true
		if (isMouseOnEdge && Input.GetMouseButtonDown(0)) {
			viewRotMode = true;
		}

		//  If we let go of the mouse button, set viewRotMode to false
		if (viewRotMode && Input.GetMouseButtonUp(0)) {
			viewRotMode = false;
		}

		// if we are told to ignore movement and use this to only recenter to camera then viewRotMode is always false
		if (onlyRecenter) {
			viewRotMode = false;
		}

		// calculate the rotation of the player's avatar based on the distance the mouse is away from the center of the monitor
		// get this value by finding the difference between the mouse position and center of screen
		// then divide it by the radius of the screen to get the percentage of the amount of change along the axis
		float moveX = (Input.mousePosition.x - (Screen.width / 2.0f)) / (Screen.width / 2.0f);
		float moveZ = ((Input.mousePosition.y - (Screen.height / 2.0f)) / (Screen.height / 2.0f)) * -1;

		if (viewRotMode) {
			// Set all arrows to max when we're rotating
			nonVRHUD.BottomArrowValue = 1.0f;
			nonVRHUD.TopArrowValue = 1.0f;
			nonVRHUD.LeftArrowValue = 1.0f;
			nonVRHUD.RightArrowValue = 1.0f;
			nonVRHUD.BottomBarValue = 0.0f;
			nonVRHUD.TopBarValue = 0.0f;
			nonVRHUD.LeftBarValue = 0.0f;
			nonVRHUD.RightBarValue = 0.0f;
			// The arrow cursor points at the finger's position relative to the centre.
			float cursorAngle = Mathf.Rad2Deg * Mathf.Atan2(moveX * -1, moveZ * -1);
			Cursor.SetCursor(KTMouseCursor.CursorModeEnum.Arrow, cursorAngle);
		} else {
			Cursor.SetCursor(KTMouseCursor.CursorModeEnum.Cursor, 0);
		}

		if (viewRotMode) {
			horizontalViewRotValue = CameraGlance.CalculateAxis(horizontalViewRotValue, moveX, BaseViewRotateSpeed);
			verticalViewRotValue = CameraGlance.CalculateAxis(verticalViewRotValue, moveZ, BaseViewRotateSpeed);
		} else {
			// Weird hack to make sure that the view will rotate back to 0,0
			// After it's done rotating, this action STOPS being called because
			// of the not/else block.
			horizontalViewRotValue = CameraGlance.CalculateAxis(horizontalViewRotValue, 0, BaseViewRotateSpeed);
			verticalViewRotValue = CameraGlance.CalculateAxis(verticalViewRotValue, 0, BaseViewRotateSpeed);
		}

		// Rotate the player's perspective
		AbstractPlatformUtil platformUtil = AbstractPlatformUtil.Instance;
		platformUtil.PlayerController.RotateCamera(horizontalViewRotValue, verticalViewRotValue);
	}

	public override bool HighlightOnInteraction() {
		return false;
	}

	public void Enable() {
		isEnabled = true;
	}
}
