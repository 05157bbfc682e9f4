using System;
using UnityEngine;

/// <summary>
/// Mod kit: lets a mod read gamepad sticks, triggers and buttons. Controller 0 is the player's
/// device; 1 and up are the second-screen devices. The game's ModGamepad, added beside it when the
/// mod loads, fills the handlers; until then axes read 0 and buttons false.
/// </summary>
public class KMGamepad : MonoBehaviour
{
	public Func<AxisEnum, int, float> OnGetAxisValue;

	public Func<ButtonEnum, int, bool> OnGetButtonDown;

	public Func<ButtonEnum, int, bool> OnGetButtonUp;

	public float GetAxisValue(AxisEnum axis, int controller = 0)
	{
		return OnGetAxisValue != null ? OnGetAxisValue(axis, controller) : 0f;
	}

	/// <summary>
	/// True only on the frame the button went down.
	/// </summary>
	public bool GetButtonDown(ButtonEnum button, int controller = 0)
	{
		return OnGetButtonDown != null && OnGetButtonDown(button, controller);
	}

	public bool GetButtonUp(ButtonEnum button, int controller = 0)
	{
		return OnGetButtonUp != null && OnGetButtonUp(button, controller);
	}

	public enum AxisEnum
	{
		LX,
		LY,
		RX,
		RY,
		LT,
		RT
	}

	public enum ButtonEnum
	{
		A,
		B,
		X,
		Y,
		LB,
		RB,
		Start,
		Up,
		Down,
		Left,
		Right
	}
}
