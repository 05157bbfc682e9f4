/*
 * A Simon keypad button that flashes through its Animator trigger and reports presses and releases
 * to its parent by ButtonIndex. A press the parent accepts stays down with a Correct LED. Any
 * other press runs the wrong-answer flash. Both Interact and InteractEnded do nothing while the
 * parent reports that it is locked.
 */
using UnityEngine;
using Assets.Scripts.Input;
using DarkTonic.MasterAudio;

public class SimonButton : KeypadButton
{
	public float CurrentGlow;

	public bool Active;

	public GameObject ButtonGO;

	protected Animator animator;

	public override void Awake()
	{
		base.Awake();
		this.animator = base.GetComponent<Animator>();
	}

	public void Glow()
	{
		this.animator.SetTrigger("Flash");
	}

	public override void ShowPressed()
	{
		this.Glow();
	}

	[ContextMenu("Interact")]
	public override void Interact()
	{
		if (base.ParentComponent != null && base.ParentComponent.IsLocked())
		{
			return;
		}
		if (!base.IsStayingDown)
		{
			// Stops coroutines left over from an earlier press, such as a running wrong flash,
			// before this press starts its own.
			base.StopAllCoroutines();
			this.ShowPressed();
			this.isBeingPushed = true;
			base.SetAnimation(KeypadButton.AnimationState.PushDown);
			// With no parent, the press is treated as not accepted and goes to the wrong-flash
			// branch.
			if (base.ParentComponent != null && base.ParentComponent.ButtonDown(base.ButtonIndex))
			{
				base.IsStayingDown = true;
				base.SetLEDState(KeypadButton.LEDState.Correct);
			}
			else if (base.gameObject.activeInHierarchy)
			{
				// Unity cannot start a coroutine on an inactive object, hence the
				// activeInHierarchy check.
				base.StartCoroutine(base.FlashWrongRoutine());
			}
			if (this.OnPush != null)
			{
				this.OnPush();
			}
			KTInputManager.Instance.AddInteractionPunch(base.transform.position, AbstractHapticUtil.HapticType.SimonButton, this.PunchAmplitudeModifier, 0.75f, 0.3f);
		}
	}

	public override void InteractEnded()
	{
		if (base.ParentComponent != null && base.ParentComponent.IsLocked())
		{
			return;
		}
		// Only a press that this button began, and that did not stay down, gets the release
		// animation and a ButtonUp.
		if (this.isBeingPushed && !base.IsStayingDown)
		{
			base.SetAnimation(KeypadButton.AnimationState.Release);
			if (base.ParentComponent != null)
			{
				base.ParentComponent.ButtonUp(base.ButtonIndex);
			}
		}
		this.isBeingPushed = false;
		base.InteractEnded();
	}

	protected static log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(SimonButton));
}
