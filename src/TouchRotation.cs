using UnityEngine;

/// <summary>
/// Keeps target yaw/pitch between frames and eases the current angles toward them. On release it
/// records the yaw still owed, so the settle can finish that travel.
/// </summary>
public class TouchRotation
{
	protected static readonly float snapThreshold = 0.0001f;

	protected TouchControls mouseControls;

	protected bool isRotating;
	protected float targetYaw;
	protected float targetPitch;
	protected Vector3 lastMousePosition;

	protected float settleYawRemaining;

	public TouchRotation(TouchControls mouseControls)
	{
		this.mouseControls = mouseControls;
	}

	/// <summary>
	/// Starting while already rotating stops first, so settleYawRemaining is recorded before it is
	/// reset to 0.
	/// </summary>
	public void StartTouchRotation(float startYaw, float startPitch)
	{
		// it's possible for the player to be in an unknown state depending on how they interacted with the front and back faces while starting to spin the object and the the player can run into weirdles. We should just wrap it up on start of the object and recirculate if required.
		if (isRotating)
		{
			StopTouchRotation(startYaw);
		}

		isRotating = true;
		targetYaw = startYaw;
		targetPitch = startPitch;
		lastMousePosition = Input.mousePosition;
		settleYawRemaining = 0;
	}

	/// <summary>
	/// Does nothing unless rotating, so repeated calls keep the first remaining yaw.
	/// </summary>
	public void StopTouchRotation(float currentYaw)
	{
		if (isRotating)
		{
			// we will use this to decide where we should wrap up the object's angles
			settleYawRemaining = targetYaw - currentYaw;
			isRotating = false;
		}
	}

	public void UpdateTouchRotation(float currentYaw, float currentPitch, bool reversePitch, float minYaw, float maxYaw, float minPitch, float maxPitch, out float yaw, out float pitch, bool rightButtonHeld)
	{
		if (!isRotating)
		{
			StartTouchRotation(currentYaw, currentPitch);
		}

		Vector3 delta;
		if (rightButtonHeld)
		{
			// The drag delta is a fraction of screen height. On a 1080 pixel screen, a 108 pixel
			// drag gives 0.1 before the modifier.
			delta = (Input.mousePosition / Screen.height) - (lastMousePosition / Screen.height);
		}
		else
		{
			int direction = Assets.Scripts.Settings.PlayerSettingsManager.Instance.PlayerSettings.TouchpadInvert ? -1 : 1;
			// Touchpad scroll is scaled by 2/height, and the invert setting flips both axes.
			delta = new Vector3(Input.mouseScrollDelta.x * direction, -direction * Input.mouseScrollDelta.y, 0) / Screen.height * 2;
		}

		targetYaw -= mouseControls.RotateAmountModifier * delta.x;
		targetPitch += mouseControls.RotateAmountModifier * delta.y * (reversePitch ? -1 : 1);

		// The target is clamped before smoothing, so a long drag past the limit does not build up
		// hidden travel.
		targetYaw = Mathf.Clamp(targetYaw, minYaw, maxYaw);
		yaw = Smooth(currentYaw, targetYaw);
		yaw = Mathf.Clamp(yaw, minYaw, maxYaw);

		targetPitch = Mathf.Clamp(targetPitch, minPitch, maxPitch);
		pitch = Smooth(currentPitch, targetPitch);
		pitch = Mathf.Clamp(pitch, minPitch, maxPitch);

		// Yaw is wrapped into 0..360 with the target shifted by the same amount, so the gap
		// between them is kept.
		if (yaw > 360)
		{
			yaw -= 360;
			targetYaw -= 360;
		}
		else if (yaw < 0)
		{
			yaw += 360;
			targetYaw += 360;
		}

		lastMousePosition = Input.mousePosition;
	}

	public void SettleTouchRotation(float currentYaw, float currentPitch, bool reversePitch, float minYaw, float maxYaw, float minPitch, float maxPitch, out float yaw, out float pitch)
	{
		if (isRotating)
		{
			StopTouchRotation(currentYaw);
		}

		// have to satisfy when they let go of the mouse button that the holdable might be in an unknown state which would cause the player to traverse the axes awkwardly. We use stopRotation to determine where we should move the holdable to wrap up the maneuver.
		targetYaw = currentYaw + settleYawRemaining;
		// Settling always brings pitch back to 0, clamped to the limits.
		targetPitch = 0;

		targetYaw = Mathf.Clamp(targetYaw, minYaw, maxYaw);
		yaw = Smooth(currentYaw, targetYaw);
		// we want to keep track of the distance the object still needs to travel to cover all its yaw
		settleYawRemaining = targetYaw - yaw;
		yaw = Mathf.Clamp(yaw, minYaw, maxYaw);

		targetPitch = Mathf.Clamp(targetPitch, minPitch, maxPitch);
		pitch = Smooth(currentPitch, targetPitch);
		pitch = Mathf.Clamp(pitch, minPitch, maxPitch);

		if (yaw > 360)
		{
			yaw -= 360;
			targetYaw -= 360;
		}
		else if (yaw < 0)
		{
			yaw += 360;
			targetYaw += 360;
		}
	}

	/// <summary>
	/// This is a frame-rate dependent lerp. The result snaps to the target within 0.0001, so the
	/// value reaches it exactly rather than creeping toward it.
	/// </summary>
	protected float Smooth(float currentValue, float targetValue)
	{
		float newValue = Mathf.Lerp(currentValue, targetValue, mouseControls.RotateSmoothingSpeed * Time.deltaTime);

		if (Mathf.Abs(targetValue - newValue) < snapThreshold)
		{
			newValue = targetValue;
		}

		return newValue;
	}
}
