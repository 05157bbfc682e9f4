using UnityEngine;

using Assets.Scripts.Input;
using Assets.Scripts.Platform;
using Assets.Scripts.Settings;

using BombGame;

/// <summary>
/// Head-gaze controls: the tracker picks what is looked at and touchpad taps and swipes drive
/// interaction and rotation.
/// </summary>
public class GazeControls : AbstractControls
{
	// Trackers
	public GazeTracker Tracker;
	public Crosshair Crosshair;

	// Stored objects for later use.
	protected SelectableManager selectableManager;
	protected Selectable currentSelectable;

	// Euler angles the controls TRY to strive for. Use Z = 0 and Z = 180 for controls facing forward/toward player and backward/away-from player.
	protected Vector3 targetTiltEulerAngles;
	/// <summary>
	/// Swipe stops. Both ends are kept so a swipe past 90 can reach the back at 180 or -180, and
	/// vertical ends at 100 mark an overshoot.
	/// </summary>
	protected float[] horizontalEulerAngles = { -180, -90, 0, 90, 180 };
	/// <summary>
	/// Index 1 and index Length-2 (-90, 90) are the normal vertical limits; the outer values are
	/// only passed through.
	/// </summary>
	protected float[] verticalEulerAngles =  { -100, -90, 0, 90, 100 };
	protected float[] restrictedHorizontalEulerAngles = { -30, 0, 30 };
	protected float[] restrictedVerticalEulerAngles =   { -45, 0,  45 };
	protected float origZSpin;
	protected float rotateSpeed = 5f;
	protected float restrictedRotateSpeed = 10f;

	protected virtual void Awake()
	{
		selectableManager = KTInputManager.Instance.SelectableManager;
		TouchpadControls touchpadControls = KTInputManager.Instance.TouchpadControls;
		touchpadControls.OnTapDown += Interact;
		touchpadControls.OnTapUp += InteractEnded;
		touchpadControls.OnBackShortPress += HandleBackButtonPress;
		// These handlers are never removed here, so they stay attached to the touchpad for this
		// object's lifetime.
		touchpadControls.OnSwipeLeft += () => { HandleSwipe(Direction.Left); };
		touchpadControls.OnSwipeRight += () => { HandleSwipe(Direction.Right); };
		touchpadControls.OnSwipeDown += () => { HandleSwipe(Direction.Down); };
		touchpadControls.OnSwipeUp += () => { HandleSwipe(Direction.Up); };
	}

	protected virtual void Update()
	{
		if (KTInputManager.Instance.IsActiveController(this))
		{
			if (selectableManager.IsRotatingToFocus())
			{
				ResetRotation();
			}
			else
			{
				HandleRotation();
			}
		}
	}

	public virtual void Enable()
	{
		Crosshair.gameObject.SetActive(true);
		Tracker.gameObject.SetActive(true);
	}

	public virtual void Disable()
	{
		Crosshair.gameObject.SetActive(false);
		Tracker.gameObject.SetActive(false);
	}

	protected void HandleRotation()
	{
		// Get the current tilt angle.
		Vector3 tiltAngles = selectableManager.GetHeldObjectTiltEulerAngles();

		// Extra condition to avoid long (one rotation) angles with 0s between?
		if (targetTiltEulerAngles.z - tiltAngles.z > 180f)
		{
			tiltAngles.z += 360;
		}
		if (targetTiltEulerAngles.z - tiltAngles.z < -180f)
		{
			tiltAngles.z -= 360;
		}

		float horRotSpeed = rotateSpeed;
		float verRotSpeed = rotateSpeed;

		// If the controls aren't default for bomb modules nor api ports, restrict rotation.
		if (selectableManager != null && selectableManager.GetCurrentFloatingHoldable() != null && selectableManager.GetCurrentFloatingHoldable().RestrictRotation)
		{
			// Extra if statements to "get" to the target rotation faster.
			if (Mathf.Abs(targetTiltEulerAngles.z - tiltAngles.z) < 5)
			{
				targetTiltEulerAngles.z = 0;
			}
			if (Mathf.Abs(targetTiltEulerAngles.x - tiltAngles.x) < 5)
			{
				targetTiltEulerAngles.x = 0;
			}

			horRotSpeed = restrictedRotateSpeed;
			verRotSpeed = restrictedRotateSpeed;
		}
		else if (verticalEulerAngles[1] - tiltAngles.x > 0.01f || tiltAngles.x - verticalEulerAngles[verticalEulerAngles.Length - 2] > 0.01f)
		{
			verRotSpeed = restrictedRotateSpeed;

			// Extra if statements to "get" to the target rotation faster.
			if (Mathf.Abs(verticalEulerAngles[0] - tiltAngles.x) < 1)
			{
				targetTiltEulerAngles.x = verticalEulerAngles[1];
			}
			if (Mathf.Abs(verticalEulerAngles[verticalEulerAngles.Length - 1] - tiltAngles.x) < 1)
			{
				targetTiltEulerAngles.x = verticalEulerAngles[verticalEulerAngles.Length - 2];
			}
		}

		// Lerp to the desired tilt angle without the Z modification - add that back in later.
		Vector3 deltaAngles = new Vector3(targetTiltEulerAngles.x, 0, 0);
		tiltAngles.x = Mathf.Lerp(tiltAngles.x, deltaAngles.x, verRotSpeed * Time.deltaTime);
		tiltAngles.z = Mathf.Lerp(tiltAngles.z, targetTiltEulerAngles.z, horRotSpeed * Time.deltaTime);

		selectableManager.SetHeldObjectTiltEulerAngles(tiltAngles);
		selectableManager.SetControlsRotation(selectableManager.GetBaseHeldObjectTransform().rotation * Quaternion.Euler(tiltAngles));
		// The spin is the swipe target plus the face offset set by ResetRotation: 0 for the front,
		// 180 for the rear.
		selectableManager.SetZSpin(targetTiltEulerAngles.z + origZSpin);

		selectableManager.HandleFaceSelection();
	}

	public void Select(Selectable selectable)
	{
		// Only acts when a root exists and the target changed; the old one is unhighlighted before
		// the new one is selected.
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
		if (KTInputManager.Instance.IsActiveController(this) &&
			KTInputManager.Instance.RootSelectable != null && currentSelectable != null)
		{
			KTInputManager.Instance.Select(currentSelectable);
			Tracker.ClearSelection();
			KTInputManager.Instance.SelectableManager.HandleInteract();
		}
	}

	public virtual void InteractEnded()
	{
		if (KTInputManager.Instance.IsActiveController(this))
		{
			Selectable selectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
			if (selectable != null)
			{
				selectable.OnInteractEnded();
			}
		}
		else
		{
			// Switch device back to non-gaze if other device has input.
			bool checkControllerType = true;

			// On GearVR, release from a tracked remote does not switch the scheme away from it.
			if (AbstractPlatformUtil.Instance.PlatformSubtype == AbstractPlatformUtil.PlatformSubtypeEnum.GearVR)
			{
				// If active controller is a remote, don't switch back to other device.
				if (OVRInput.GetActiveController() == OVRInput.Controller.LTrackedRemote || OVRInput.GetActiveController() == OVRInput.Controller.RTrackedRemote)
				{
					checkControllerType = false;
				}
			}

			if (checkControllerType)
			{
				KTInputManager.Instance.SetControlType(ControlType.Gaze);
				KTInputManager.Instance.SetCurrentDevice(InControl.InputManager.ActiveDevice);
			}
		}
	}

	public void HandleBackButtonPress()
	{
		if (KTInputManager.Instance.IsActiveController(this))
		{
			Tracker.ClearSelection();
			selectableManager.HandleCancel();
		}
	}

	/// <summary>
	/// Sets the local offset that the controls are facing front/back for.
	/// </summary>
	public void HandleSwipe(Direction direction)
	{
		// Determine accepted zero-points.
		float[] horizontal, vertical;
		// A free holdable gets the full stop sets; with no holdable or a restricted one the
		// narrower sets apply.
		if (selectableManager.GetCurrentFloatingHoldable() && !selectableManager.GetCurrentFloatingHoldable().RestrictRotation)
		{
			horizontal = horizontalEulerAngles;
			vertical = verticalEulerAngles;
		}
		else
		{
			horizontal = restrictedHorizontalEulerAngles;
			vertical = restrictedVerticalEulerAngles;
		}

		// Get the current tilt angle.
		Vector3 tiltAngles = new Vector3(targetTiltEulerAngles.x, targetTiltEulerAngles.y, targetTiltEulerAngles.z);

		// If the puzzle started from the back face, flip up & down.
		if (selectableManager.StartedOnBackFace())
		{
			if (direction == Direction.Up)
			{
				direction = Direction.Down;
			}
			else if (direction == Direction.Down)
			{
				direction = Direction.Up;
			}
		}

		switch (direction)
		{
			case Direction.Left:
				float toLeft = horizontal[0];
				// Takes the largest stop below the current Z: from 0 it gives -90, from 90 it
				// gives 0. With nothing below, no target is set.
				for (int i = 0; i < horizontal.Length; ++i)
				{
					// In cases where the current angle = -90, add 360 to make it go straight to the next degree option.
					if (tiltAngles.z <= -180 && !selectableManager.GetCurrentFloatingHoldable().RestrictRotation)
					{
						tiltAngles.z += 360;
					}

					if (tiltAngles.z > horizontal[i])
					{
						toLeft = horizontal[i];
					}
					else
					{
						targetTiltEulerAngles.z = toLeft;
						break;
					}
				}
				break;
			case Direction.Right:
				float toRight = horizontal[horizontal.Length - 1];
				for (int i = horizontal.Length - 1; i >= 0; --i)
				{
					// In cases where the current angle = -90, add 360 to make it go straight to the next degree option.
					if (tiltAngles.z >= 180 && !selectableManager.GetCurrentFloatingHoldable().RestrictRotation)
					{
						tiltAngles.z -= 360;
					}

					if (tiltAngles.z < horizontal[i])
					{
						toRight = horizontal[i];
					}
					else
					{
						targetTiltEulerAngles.z = toRight;
						break;
					}
				}
				break;
			case Direction.Up:
				float upNum = vertical[vertical.Length - 1];
				for (int i = vertical.Length - 1; i >= 0; --i)
				{
					if (tiltAngles.x < vertical[i])
					{
						upNum = vertical[i];
					}
					else
					{
						targetTiltEulerAngles.x = upNum;
						break;
					}
				}
				break;
			case Direction.Down:
				float downNum = vertical[0];
				for (int i = 0; i < vertical.Length; ++i)
				{
					if (tiltAngles.x > vertical[i])
					{
						downNum = vertical[i];
					}
					else
					{
						targetTiltEulerAngles.x = downNum;
						break;
					}
				}
				break;

			default:
				return;
		}

		// Apply invert setting by multiplying by 1 or -1.
		float invertmultiplier = 1f;
		if (PlayerSettingsManager.Instance != null && PlayerSettingsManager.Instance.Initialized)
		{
			invertmultiplier = PlayerSettingsManager.Instance.PlayerSettings.InvertTiltControls ? -1 : 1;
		}
		// The invert is applied to the chosen target, so with inversion a stored -90 reads as 90
		// on the next swipe.
		if (direction == Direction.Up || direction == Direction.Down)
		{
			targetTiltEulerAngles.x *= invertmultiplier;
		}
	}

	public override void ResetRotation()
	{
		targetTiltEulerAngles = new Vector3(0, 0, 0);
		origZSpin = 0;
		// On the rear face spin starts from 180 so swipe targets stay relative to the face being
		// looked at.
		if (selectableManager.GetActiveFace() == FaceEnum.Rear)
		{
			origZSpin = 180;
		}
	}

	#region AbstractControls Implementations
	public override bool ShouldPushFloatingHoldablesBackFromCamera()
	{
		return !(selectableManager != null && selectableManager.GetCurrentFloatingHoldable() != null && selectableManager.GetCurrentFloatingHoldable().RestrictRotation);
	}

	public override bool HighlightOnInteraction()
	{
		return false;
	}
	#endregion
}
