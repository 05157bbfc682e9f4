/*
 * Base for rhythm pieces: setting Interacted to a new value calls HandleInteraction when it
 * becomes true and HandleReset when false, and setting the same value does nothing.
 */
using UnityEngine;

public class RhythmSubComponent : MonoBehaviour
{
	public bool Removable;

	protected bool interacted;
	public bool Interacted
	{
		get
		{
			return interacted;
		}

		set
		{
			if (value != interacted)
			{
				interacted = value;

				if (interacted)
				{
					HandleInteraction();
				}
				else
				{
					HandleReset();
				}
			}
		}
	}

	public enum SubComponentType
	{
		None = 0,
		StartButton,
		WarmUpButton1,
		WarmUpButton2,
		Wire,
		Fuse,
		Switch,
		Knob
	}

	protected virtual void HandleInteraction () {}
	protected virtual void HandleReset () {}
}
