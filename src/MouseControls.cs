using Assets.Scripts.Input;
using Assets.Scripts.Platform;
using Assets.Scripts.Settings;
using log4net;
using UnityEngine;

/// <summary>
/// Mouse controls for non-VR play. The pointer's ray through the main camera highlights the
/// selectable under it, a left click interacts, a right-button drag turns the held object and a
/// short right click backs out. Resting the pointer on a screen edge glances the view that way.
/// While another scheme is current, a click takes control back for the mouse.
/// </summary>
public class MouseControls : AbstractControls
{
	/// <summary>
	/// The share of the screen height, along each edge, where the pointer glances the view. The
	/// HUD's glance bars are sized from it.
	/// </summary>
	public static readonly float SCREEN_BOUNDARY_PERCENT = 0.038f;

	protected static ILog logger = LogManager.GetLogger("MouseControls");

	/// <summary>
	/// A right click released within this time and movement counts as back, not as a drag.
	/// </summary>
	protected const float MaxBackClickTime = 0.3f;
	protected const float MaxBackClickMovement = 30.0f;

	/// <summary>
	/// Within this many degrees of the tilt limit the held object stays tilted after a drag instead
	/// of settling back level, so its top or bottom can be looked at.
	/// </summary>
	protected const float StickyTiltAngle = 25f;

	/// <summary>
	/// Degrees the held object turns for a drag across the full screen height.
	/// </summary>
	[Tooltip("Degrees the held object turns for a drag across the full screen height.")]
	public float RotateAmountModifier = 270f;
	/// <summary>
	/// Higher values follow the drag more tightly, lower values smooth it more.
	/// </summary>
	[Tooltip("Higher values follow the drag more tightly, lower values smooth it more.")]
	public float RotateSmoothingSpeed = 15f;
	[Tooltip("Pitch rotation limit")]
	public float TiltLimitDegrees = 95f;
	/// <summary>
	/// Speed at which the view rotates when glancing around.
	/// </summary>
	public float BaseViewRotateSpeed = 5f;

	/// <summary>
	/// The in-game cursor.
	/// </summary>
	public KTMouseCursor Cursor;
	/// <summary>
	/// The screen-edge HUD, made once and kept across scene loads. Optional.
	/// </summary>
	public NonVRHUD NonVRHUDPrefab;

	protected SelectableManager selectableManager;
	protected Selectable currentSelectable;
	protected NonVRHUD nonVRHUD;

	protected bool interactionEnabled = true;
	protected bool allowViewRotation = true;

	protected bool isButtonHeld;
	protected bool rightButtonHeld;
	protected float rightButtonHoldTime;
	protected Vector2 rightButtonMovement;

	protected Vector3 lastMousePosition;
	/// <summary>
	/// Set once the pointer moves after the controls were enabled; a pointer that sits still where
	/// it was does not glance.
	/// </summary>
	protected bool mouseMoved;
	protected bool glancing;
	protected float horizontalViewRotValue;
	protected float verticalViewRotValue;

	protected bool isRotating;
	protected float targetYaw;
	protected float targetPitch;
	protected float settleYawRemaining;

	/// <summary>
	/// False in the mod manager: the view stays put and the edges do not glance.
	/// </summary>
	public bool AllowViewRotation
	{
		get { return allowViewRotation; }
		set { allowViewRotation = value; }
	}

	/// <summary>
	/// True while the pointer is in the glance band along an edge of the screen. The band's width is
	/// taken from the screen height on every edge.
	/// </summary>
	public bool IsOnEdge
	{
		get
		{
			float boundaryPixelWidth = SCREEN_BOUNDARY_PERCENT * Screen.height;
			Vector3 mousePosition = Input.mousePosition;

			return mousePosition.x < boundaryPixelWidth || mousePosition.x > Screen.width - boundaryPixelWidth ||
				mousePosition.y < boundaryPixelWidth || mousePosition.y > Screen.height - boundaryPixelWidth;
		}
	}

	protected void Awake()
	{
		selectableManager = KTInputManager.Instance.SelectableManager;
		lastMousePosition = Input.mousePosition;

		if (NonVRHUDPrefab != null)
		{
			nonVRHUD = Instantiate(NonVRHUDPrefab, Vector3.zero, Quaternion.identity);
			nonVRHUD.transform.localScale = Vector3.one;
			DontDestroyOnLoad(nonVRHUD.gameObject);
		}
	}

	protected void OnDestroy()
	{
		if (nonVRHUD != null)
		{
			Destroy(nonVRHUD.gameObject);
		}
	}

	protected void Update()
	{
		if (!KTInputManager.Instance.IsActiveController(this))
		{
			// A click while another scheme is current hands control to the mouse.
			if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
			{
				logger.Debug("Mouse click while not the active controls: switching to mouse controls.");
				KTInputManager.Instance.SetControlType(ControlType.Mouse);
			}
			return;
		}

		ClearHUD();

		PlayerController playerController = AbstractPlatformUtil.Instance.PlayerController;
		if (playerController == null || playerController.GetMainCamera() == null || Screen.width <= 0 || Screen.height <= 0)
		{
			return;
		}

		Vector3 mousePosition = Input.mousePosition;
		Vector3 mouseDelta = mousePosition - lastMousePosition;
		if (mouseDelta != Vector3.zero)
		{
			mouseMoved = true;
		}

		HandleHover(playerController.GetMainCamera());

		if (!selectableManager.IsRotatingToFocus() && selectableManager.GetBaseHeldObjectTransform() != null)
		{
			if (rightButtonHeld)
			{
				HandleDragRotation(mouseDelta);
			}
			else if (!IsNearTiltLimit())
			{
				HandleSettleRotation();
			}
		}

		selectableManager.HandleFaceSelection();

		HandleViewRotation(playerController, rightButtonHeld || !allowViewRotation);

		HandleButtons(mouseDelta);

		lastMousePosition = mousePosition;
	}

	/// <summary>
	/// Highlights the selectable under the pointer if it lies under the current root. The
	/// highlight stays put while the left button is held, so an interaction ends on what it began
	/// on, and while dragging or glancing.
	/// </summary>
	protected void HandleHover(Camera mainCamera)
	{
		if (isButtonHeld || rightButtonHeld || glancing)
		{
			return;
		}

		Selectable hovered = null;
		if (interactionEnabled && KTInputManager.Instance.RootSelectable != null)
		{
			Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			int mask = 1 << (int)Layers.Rig.Layer.Crosshair;
			if (Physics.Raycast(ray, out hit, 1000.0f, mask) && hit.collider.GetComponent<CrosshairOccluder>() == null)
			{
				SelectableArea area = hit.collider.gameObject.GetComponent<SelectableArea>();
				if (area != null && area.Selectable != null && IsUnderRoot(area.Selectable))
				{
					hovered = area.Selectable;
				}
			}
		}

		if (hovered != null)
		{
			Select(hovered);
		}
		else
		{
			Deselect();
		}
	}

	/// <summary>
	/// Walks up the parents; stops at a selectable that is its own parent.
	/// </summary>
	protected bool IsUnderRoot(Selectable selectable)
	{
		Selectable root = KTInputManager.Instance.RootSelectable;
		for (Selectable temp = selectable; temp != null; temp = temp.Parent)
		{
			if (temp == root)
			{
				return true;
			}
			if (temp == temp.Parent)
			{
				break;
			}
		}
		return false;
	}

	protected void HandleButtons(Vector3 mouseDelta)
	{
		if (Input.GetMouseButtonDown(0) && !rightButtonHeld && !glancing)
		{
			Interact();
		}

		if (Input.GetMouseButtonUp(0) && isButtonHeld)
		{
			InteractEnded();
		}

		if (Input.GetMouseButtonDown(1))
		{
			rightButtonHeld = true;
			rightButtonHoldTime = 0f;
			rightButtonMovement = Vector2.zero;
			StartRotation();
		}
		else if (rightButtonHeld)
		{
			rightButtonHoldTime += Time.deltaTime;
			rightButtonMovement.x += mouseDelta.x;
			rightButtonMovement.y += mouseDelta.y;
		}

		if (Input.GetMouseButtonUp(1) && rightButtonHeld)
		{
			StopRotation();
			bool shortClick = rightButtonHoldTime < MaxBackClickTime &&
				Mathf.Abs(rightButtonMovement.x) < MaxBackClickMovement && Mathf.Abs(rightButtonMovement.y) < MaxBackClickMovement;
			rightButtonHeld = false;
			if (shortClick)
			{
				HandleBackButtonPress();
			}
		}
	}

	public void Select(Selectable selectable)
	{
		// Re-selecting the current selectable does nothing, so HandleSelect fires only on a change.
		if (KTInputManager.Instance.RootSelectable != null && selectable != currentSelectable)
		{
			if (currentSelectable != null)
			{
				currentSelectable.SetHighlight(false);
			}
			currentSelectable = selectable;
			currentSelectable.HandleSelect(true);
		}
	}

	public void Deselect()
	{
		if (currentSelectable != null)
		{
			currentSelectable.SetHighlight(false);
			currentSelectable = null;
		}
	}

	public void Interact()
	{
		if (KTInputManager.Instance.IsActiveController(this) && interactionEnabled &&
			KTInputManager.Instance.RootSelectable != null && currentSelectable != null)
		{
			KTInputManager.Instance.Select(currentSelectable);

			// A new interaction starts only once the previous one has ended.
			if (currentSelectable.HasInteractEnded)
			{
				isButtonHeld = true;
				selectableManager.HandleInteract();
			}
		}
	}

	public void InteractEnded()
	{
		isButtonHeld = false;
		Selectable current = selectableManager.GetCurrentSelectable();
		if (current != null)
		{
			current.OnInteractEnded();
		}
	}

	public void HandleBackButtonPress()
	{
		isButtonHeld = false;
		if (selectableManager.GetCurrentParent() != null)
		{
			selectableManager.HandleCancel();
		}
	}

	#region Held object rotation
	protected void StartRotation()
	{
		isRotating = true;
		targetYaw = selectableManager.GetZSpin();
		targetPitch = selectableManager.GetHeldObjectTiltEulerAngles().x;
		settleYawRemaining = 0f;
	}

	/// <summary>
	/// Records the yaw still owed when the drag ends, so the settle finishes that travel.
	/// </summary>
	protected void StopRotation()
	{
		if (isRotating)
		{
			settleYawRemaining = targetYaw - selectableManager.GetZSpin();
			isRotating = false;
		}
	}

	/// <summary>
	/// The drag moves the targets (a fraction of the screen height times RotateAmountModifier) and
	/// the held object eases toward them.
	/// </summary>
	protected void HandleDragRotation(Vector3 mouseDelta)
	{
		if (!isRotating)
		{
			StartRotation();
		}

		float invert = 1f;
		if (PlayerSettingsManager.Instance != null && PlayerSettingsManager.Instance.Initialized && PlayerSettingsManager.Instance.PlayerSettings.InvertTiltControls)
		{
			invert = -1f;
		}

		targetYaw -= RotateAmountModifier * mouseDelta.x / Screen.height;
		targetPitch += RotateAmountModifier * mouseDelta.y / Screen.height * invert * (selectableManager.StartedOnBackFace() ? -1f : 1f);
		ApplyRotation();
	}

	/// <summary>
	/// Without a drag the object finishes its owed yaw and levels its pitch.
	/// </summary>
	protected void HandleSettleRotation()
	{
		StopRotation();
		targetYaw = selectableManager.GetZSpin() + settleYawRemaining;
		targetPitch = 0f;
		float yaw = ApplyRotation();
		settleYawRemaining = targetYaw - yaw;
	}

	protected bool IsNearTiltLimit()
	{
		float pitch = selectableManager.GetHeldObjectTiltEulerAngles().x;
		return TiltLimitDegrees - pitch < StickyTiltAngle || pitch + TiltLimitDegrees < StickyTiltAngle;
	}

	/// <summary>
	/// Eases yaw and pitch toward the targets within the limits and hands the result to the
	/// selectable manager. While the left button holds an interaction, the spin stays near the face
	/// being used. Returns the new yaw.
	/// </summary>
	protected float ApplyRotation()
	{
		Vector3 angles = selectableManager.GetHeldObjectTiltEulerAngles();
		float currentYaw = selectableManager.GetZSpin();

		float minYaw = float.MinValue;
		float maxYaw = float.MaxValue;
		if (isButtonHeld)
		{
			if (selectableManager.GetActiveFace() == FaceEnum.Front)
			{
				if (currentYaw > 270f)
				{
					minYaw = 290f;
					maxYaw = 430f;
				}
				else if (currentYaw < 100f)
				{
					minYaw = -70f;
					maxYaw = 70f;
				}
			}
			else
			{
				minYaw = 110f;
				maxYaw = 250f;
			}
		}

		targetYaw = Mathf.Clamp(targetYaw, minYaw, maxYaw);
		float yaw = Mathf.Clamp(Smooth(currentYaw, targetYaw), minYaw, maxYaw);
		targetPitch = Mathf.Clamp(targetPitch, -TiltLimitDegrees, TiltLimitDegrees);
		float pitch = Mathf.Clamp(Smooth(angles.x, targetPitch), -TiltLimitDegrees, TiltLimitDegrees);

		// The spin is kept in 0..360 and the target is moved by the same turn.
		if (yaw > 360f)
		{
			yaw -= 360f;
			targetYaw -= 360f;
		}
		else if (yaw < 0f)
		{
			yaw += 360f;
			targetYaw += 360f;
		}

		angles.x = pitch;
		// The object's roll follows the spin change, so it keeps its look while it turns.
		angles.z -= (currentYaw - yaw);

		selectableManager.SetHeldObjectTiltEulerAngles(angles);
		selectableManager.SetZSpin(yaw);
		selectableManager.SetControlsRotation(selectableManager.GetBaseHeldObjectTransform().rotation * Quaternion.Euler(angles));
		return yaw;
	}

	/// <summary>
	/// Frame-rate dependent lerp that snaps to the target when within 0.0001.
	/// </summary>
	protected float Smooth(float currentValue, float targetValue)
	{
		float newValue = Mathf.Lerp(currentValue, targetValue, RotateSmoothingSpeed * Time.deltaTime);
		if (Mathf.Abs(targetValue - newValue) < 0.0001f)
		{
			newValue = targetValue;
		}
		return newValue;
	}
	#endregion

	#region View rotation
	/// <summary>
	/// Lights the HUD near the edges and glances the view while the pointer rests on an edge; the
	/// view eases back to centre otherwise. With onlyRecenter the view only eases back.
	/// </summary>
	protected void HandleViewRotation(PlayerController playerController, bool onlyRecenter)
	{
		Vector3 mousePosition = Input.mousePosition;
		bool active = !onlyRecenter && mouseMoved;

		if (active && nonVRHUD != null)
		{
			float boundaryPixelWidth = SCREEN_BOUNDARY_PERCENT * Screen.height;
			float nearWidth = boundaryPixelWidth * 2.5f;
			if (mousePosition.x < nearWidth)
			{
				nonVRHUD.LeftBarValue = nonVRHUD.LeftArrowValue = mousePosition.x < boundaryPixelWidth ? 1f : 0.5f;
			}
			else if (mousePosition.x > Screen.width - nearWidth)
			{
				nonVRHUD.RightBarValue = nonVRHUD.RightArrowValue = mousePosition.x > Screen.width - boundaryPixelWidth ? 1f : 0.5f;
			}
			if (mousePosition.y < nearWidth)
			{
				nonVRHUD.BottomBarValue = nonVRHUD.BottomArrowValue = mousePosition.y < boundaryPixelWidth ? 1f : 0.5f;
			}
			else if (mousePosition.y > Screen.height - nearWidth)
			{
				nonVRHUD.TopBarValue = nonVRHUD.TopArrowValue = mousePosition.y > Screen.height - boundaryPixelWidth ? 1f : 0.5f;
			}
		}

		bool wasGlancing = glancing;
		glancing = active && IsOnEdge;

		// How far the pointer is from the centre, as a share of half the screen on each axis.
		float moveX = (mousePosition.x - (Screen.width / 2.0f)) / (Screen.width / 2.0f);
		float moveZ = -(mousePosition.y - (Screen.height / 2.0f)) / (Screen.height / 2.0f);

		if (glancing)
		{
			if (Cursor != null)
			{
				Cursor.SetCursor(KTMouseCursor.CursorModeEnum.Arrow, Mathf.Rad2Deg * Mathf.Atan2(-moveX, -moveZ));
			}
			horizontalViewRotValue = CameraGlance.CalculateAxis(horizontalViewRotValue, moveX, BaseViewRotateSpeed);
			verticalViewRotValue = CameraGlance.CalculateAxis(verticalViewRotValue, moveZ, BaseViewRotateSpeed);
		}
		else
		{
			if (wasGlancing && Cursor != null)
			{
				Cursor.SetCursor(KTMouseCursor.CursorModeEnum.Cursor, 0);
			}
			horizontalViewRotValue = CameraGlance.CalculateAxis(horizontalViewRotValue, 0, BaseViewRotateSpeed);
			verticalViewRotValue = CameraGlance.CalculateAxis(verticalViewRotValue, 0, BaseViewRotateSpeed);
		}

		playerController.RotateCamera(horizontalViewRotValue, verticalViewRotValue);
	}

	protected void ClearHUD()
	{
		if (nonVRHUD != null)
		{
			nonVRHUD.TopBarValue = nonVRHUD.BottomBarValue = nonVRHUD.LeftBarValue = nonVRHUD.RightBarValue = 0f;
			nonVRHUD.TopArrowValue = nonVRHUD.BottomArrowValue = nonVRHUD.LeftArrowValue = nonVRHUD.RightArrowValue = 0f;
		}
	}
	#endregion

	/// <summary>
	/// Called by KTInputManager when the mouse becomes the current scheme: shows the cursor and
	/// starts from a clean state, so a press that happened under another scheme is not carried
	/// over.
	/// </summary>
	public void Enable()
	{
		isButtonHeld = false;
		rightButtonHeld = false;
		isRotating = false;
		glancing = false;
		mouseMoved = false;
		lastMousePosition = Input.mousePosition;
		if (Cursor != null)
		{
			Cursor.EnableCursor();
		}
	}

	/// <summary>
	/// Called by KTInputManager before another scheme takes over: drops the highlight, hides the
	/// cursor and clears the HUD. The controls keep running, so a click can take control back.
	/// </summary>
	public void Disable()
	{
		Deselect();
		isButtonHeld = false;
		rightButtonHeld = false;
		glancing = false;
		StopRotation();
		ClearHUD();
		if (Cursor != null)
		{
			Cursor.DisableCursor();
		}
	}

	#region AbstractControls Implementations
	public override void ClearSelection()
	{
		Deselect();
		isButtonHeld = false;
	}

	public override void DisableInteraction()
	{
		interactionEnabled = false;
		Deselect();
	}

	public override void EnableInteraction()
	{
		interactionEnabled = true;
	}

	public override void ResetRotation()
	{
	}

	/// <summary>
	/// The camera keeps its distance from a held object rather than letting it pass through the
	/// near plane.
	/// </summary>
	public override bool ShouldPushFloatingHoldablesBackFromCamera()
	{
		return true;
	}

	/// <summary>
	/// The pointer highlights on hover, so interaction does not highlight.
	/// </summary>
	public override bool HighlightOnInteraction()
	{
		return false;
	}
	#endregion
}
