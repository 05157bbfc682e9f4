/*
 * Two-position switch that animates between configured on and off rotations when interacted with.
 * SetInitialState snaps to a rotation without raising events or playing sound. Toggle flips
 * ToggleState, starts a rotation tween, raises OnToggle with the new state, then adds a haptic
 * punch and plays a press sound.
 */
using Assets.Scripts.Input;
using DarkTonic.MasterAudio;
using UnityEngine;

public class ToggleSwitch : InteractiveObject
{
	public ToggleEvent OnToggle;

	public float OffStateYRotation;
	public float OnStateYRotation;

	public float OffStateXRotation;
	public float OnStateXRotation;

	public float OffStateZRotation = 30;
	public float OnStateZRotation = -30;

	public float AnimationTime = 0.1f;

	public bool ToggleState { get; protected set; }

	public void SetInitialState(bool isEnabled)
	{
		ToggleState = isEnabled;
		if (ToggleState)
		{
			transform.localRotation = Quaternion.Euler(OnStateXRotation, OnStateYRotation, OnStateZRotation);
		}
		else
		{
			transform.localRotation = Quaternion.Euler(OffStateXRotation, OffStateYRotation, OffStateZRotation);
		}
	}

	public override void Interact()
	{
		Toggle();
		base.Interact();
	}

	[ContextMenu("Test Toggle")]
	public void Toggle()
	{
		// The state flips at once, so OnToggle sees the new value while the switch is still
		// rotating over AnimationTime.
		ToggleState = !ToggleState;

		if (ToggleState)
		{
			LeanTween.rotateLocal(gameObject, new Vector3(OnStateXRotation, OnStateYRotation, OnStateZRotation), AnimationTime);
		}
		else
		{
			LeanTween.rotateLocal(gameObject, new Vector3(OffStateXRotation, OffStateYRotation, OffStateZRotation), AnimationTime);
		}

		if (OnToggle != null) OnToggle.Invoke(ToggleState);
		KTInputManager.Instance.AddInteractionPunch(transform.position, AbstractHapticUtil.HapticType.ToggleSwitch, 1f, 0.75f, 0.3f);
			MasterAudio.PlaySound3DAtTransformAndForget("press-in", transform);
	}
}
