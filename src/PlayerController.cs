/*
 * Owns the player's active camera rig and forwards view queries and movement to it. SetPosition
 * stores a start position that ResetView restores, and in VR two methods run screen-fade sequences
 * around recentering and device start-up.
 */
using Assets.Scripts.Input;
using Assets.Scripts.Menu.ControlsTutorial;
using Assets.Scripts.Platform;
using Assets.Scripts.Utility;
using Assets.Scripts.VR;
using UnityEngine;

public class PlayerController : MonoBehaviour {

	public HoldableTarget FloatingHoldableTargetTransform; //The floating holdable target
	public TutorialController TutorialController;

  
	public AbstractCameraRig CameraRig { get; protected set; }

	public Quaternion InspectRotation;
	public bool IsInspectRotationReady = true;


	protected Vector3 startPosition;

	/// <summary>
	/// Guards FadeAndRecenterCamera so repeat calls are ignored until the fade-in finishes.
	/// </summary>
	protected bool isResettingOrientation;
	protected float resetOrientationFadeTime = 0.3f;

	protected virtual void Awake() {
	}

	/// <summary>
	/// The old rig is only deactivated, not destroyed. The new one is parented, offset, activated
	/// and initialized last, so Initialize sees it in place and active.
	/// </summary>
	public void SetCameraRig(AbstractCameraRig newCameraRig)
	{
		if (CameraRig != null)
			CameraRig.gameObject.SetActive(false);
		
		CameraRig = newCameraRig;
		CameraRig.transform.parent = transform;
		CameraRig.transform.localPosition = CameraRig.GetOffset();
		CameraRig.gameObject.SetActive(true);
		CameraRig.Initialize();
	}

	public Vector3 GetForward()
	{
		return CameraRig.GetForward();
	}

	public Transform GetActiveCenterTransform()
	{
		return CameraRig.GetActiveCenterTransform();
	}

	public Camera GetMainCamera() {
		return CameraRig.GetMainCamera();
	}

	public void ResetView() {
		transform.position = startPosition;
		CameraRig.gameObject.SetActive(true);
		CameraRig.Reset();
	}

	/// <summary>
	/// PositionUpdated runs before the new start position is stored and applied by ResetView.
	/// </summary>
	public void SetPosition(Vector3 position, bool isMenu = false)
	{
		CameraRig.PositionUpdated(isMenu);
		startPosition = position;
		ResetView();
	}

    public void RotateCamera(float horizontalValue, float verticalValue) {
		CameraRig.Rotate(horizontalValue, verticalValue);
	}

	public void MoveCameraToHoldableTarget(HoldableTarget holdableTarget)
	{
		CameraRig.MoveToHoldableTarget(holdableTarget);
	}

	public void MoveCameraToDefault()
	{
		CameraRig.MoveToDefault();
	}

	public void FadeAndRecenterCamera()
	{
		if (AbstractPlatformUtil.Instance.IsVRMode() && !isResettingOrientation)
		{
			isResettingOrientation = true;
			// Sequence: fade to black over 0.3 s, recenter, wait the device's reset time, fade
			// back in over 0.3 s, then clear the guard.
			ScreenFaderUtil.CosmeticFader.FadeToBlack(resetOrientationFadeTime, true, () =>
			{
				AbstractVRDevice.Instance.RecenterGameCamera();

				StartCoroutine(Util.PerformDelegateAfterDelayRoutine(
					AbstractVRDevice.Instance.GetDeviceResetOrientationTime(),
					() =>
					{
						ScreenFaderUtil.CosmeticFader.FadeIn(Color.black, resetOrientationFadeTime, false, () =>
						{
							isResettingOrientation = false;
						});
					}
				));
			});
		}
	}

	public void FadeInAfterDeviceInitialization()
	{
		if (AbstractPlatformUtil.Instance.IsVRMode())
		{
			isResettingOrientation = false;
			// A zero-second fade blacks the screen at once; fade-in waits for the platform's VR
			// delay.
			ScreenFaderUtil.CosmeticFader.FadeToBlack(0.0f, true, () =>
			{
				StartCoroutine(Util.PerformDelegateAfterDelayRoutine(
					AbstractPlatformUtil.Instance.GetDelayVRFadeInTime(),
					() =>
					{
						ScreenFaderUtil.CosmeticFader.FadeIn(Color.black, resetOrientationFadeTime, false, null);
					}
				));
			});
		}
	}

	public Quaternion ResetInspectRotation()
	{
		return AbstractPlatformUtil.Instance.ResetInspectRotation();
	}
}
