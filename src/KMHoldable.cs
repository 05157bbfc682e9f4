using System;
using UnityEngine;

/// <summary>
/// Mod kit: makes a mod object a holdable that the game places in the setup room, the gameplay
/// room or both. In VR the mod can read the holding controller through it; the game's ModHoldable,
/// added beside it when the mod loads, fills the handlers.
/// </summary>
public class KMHoldable : MonoBehaviour
{
	public HoldableAvailabilityEnum HoldableAvailability = HoldableAvailabilityEnum.Both;

	/// <summary>
	/// World position of the point the holdable floats to when picked up.
	/// </summary>
	public Vector3 targetPosition;

	/// <summary>
	/// Euler angles of that point.
	/// </summary>
	public Vector3 targetRotation;

	public Func<AxisEnum, float> OnGetAxisValue;

	public Func<ButtonEnum, bool> OnGetButton;

	public Func<Transform> OnGetAnchorTransform;

	/// <summary>
	/// The axis of the controller holding this object; 0 when none holds it.
	/// </summary>
	public float GetAxisValue(AxisEnum axis)
	{
		return OnGetAxisValue != null ? OnGetAxisValue(axis) : 0f;
	}

	public bool GetButton(ButtonEnum button)
	{
		return OnGetButton != null && OnGetButton(button);
	}

	/// <summary>
	/// The grab point of the controller holding this object; null when none holds it.
	/// </summary>
	public Transform GetAnchorTransform()
	{
		return OnGetAnchorTransform != null ? OnGetAnchorTransform() : null;
	}

	public enum HoldableAvailabilityEnum
	{
		Both,
		Setup,
		Gameplay
	}

	public enum AxisEnum
	{
		X,
		Y,
		Z,
		Grip
	}

	public enum ButtonEnum
	{
		Grip,
		Menu,
		Touchpad
	}
}
