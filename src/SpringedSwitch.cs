/*
 * A switch that tilts between two local rotations through LeanTween and raises OnPush and
 * OnRelease callbacks with haptic feedback and sound. Interact always starts the push.
 * InteractEnded plays the release animation only if a push was in progress, but it calls OnRelease
 * on every call.
 */
using BombGame;
using DarkTonic.MasterAudio;
using UnityEngine;
using Assets.Scripts.Input;

public class SpringedSwitch : InteractiveObject
{
	public enum AnimationState
	{
		PushDown,
		Release
	}

	public Vector3 RotationIdle;

	public Vector3 RotationPushed;

	public VoidDelegate OnPush;

	public VoidDelegate OnRelease;

	protected bool isBeingPushed;

	[HideInInspector]
	public Vector3 ButtonOffset;

	protected AnimationState currentAnimationState;

	public float PushDuration = 0.75f;

	public float ReleaseDuration = 0.25f;

	public float PunchAmplitudeModifier = 1f;

	protected virtual void Awake()
	{
		// The switch starts in the idle pose, and ButtonOffset keeps that rotation.
		this.ButtonOffset = this.RotationIdle;
		base.transform.localRotation = Quaternion.Euler(this.ButtonOffset);
	}

	public void SetAnimation(AnimationState newState)
	{
		this.currentAnimationState = newState;
		// Cancelling the running tween first keeps a push and a release from turning the object at
		// the same time.
		LeanTween.cancel(base.gameObject);
		// Push and release use separate durations, 0.75 and 0.25 seconds by default, with the same
		// quintic ease-out.
		switch (this.currentAnimationState)
		{
		case AnimationState.PushDown:
			LeanTween.rotateLocal(base.gameObject, this.RotationPushed, this.PushDuration).setEase(LeanTweenType.easeOutQuint);
			break;
		case AnimationState.Release:
			LeanTween.rotateLocal(base.gameObject, this.RotationIdle, this.ReleaseDuration).setEase(LeanTweenType.easeOutQuint);
			break;
		}
	}

	[ContextMenu("Interact")]
	public override void Interact()
	{
		base.StopAllCoroutines();
		this.isBeingPushed = true;
		this.SetAnimation(AnimationState.PushDown);
		if (this.OnPush != null)
		{
			this.OnPush();
		}
		KTInputManager.Instance.AddInteractionPunch(base.transform.position, AbstractHapticUtil.HapticType.SpringedSwitch, this.PunchAmplitudeModifier, 0.75f, 0.3f);
		MasterAudio.PlaySound3DAtTransformAndForget("press-in", base.transform, 1f, null, 0f, null);
	}

	public override void InteractEnded()
	{
		// The release animation and sound play only after a matching Interact, so repeated end
		// calls do not replay them.
		if (this.isBeingPushed)
		{
			this.SetAnimation(AnimationState.Release);
			MasterAudio.PlaySound3DAtTransformAndForget("press-release", base.transform, 1f, null, 0f, null);
		}
		this.isBeingPushed = false;
		// OnRelease fires even without a preceding push.
		if (this.OnRelease != null)
		{
			this.OnRelease();
		}
		base.InteractEnded();
	}
}
