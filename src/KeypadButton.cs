using System.Collections;
using Assets.Scripts.Input;
using BombGame;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;

/// <summary>
/// A push button on a module. A press goes to ParentComponent.ButtonDown(ButtonIndex): true keeps
/// the button down and lights it correct, false lets it spring back (with a wrong flash). Buttons
/// can also sink into the module and emerge again.
/// </summary>
public class KeypadButton : InteractiveObject
{
	public enum AnimationState
	{
		PushDown,
		Release,
		Sink,
		Emerge
	}

	public enum LEDState
	{
		Off,
		Correct,
		Wrong
	}

	public IButtonParent ParentComponent;

	public int ButtonIndex;

	public TextMeshPro Text;

	/// <summary>
	/// Optional lights; a button without them just moves.
	/// </summary>
	public GameObject LEDCorrect;
	public GameObject LEDWrong;

	public float PushDistance = 0.003f;
	public float SinkDistance = 0.02f;
	public float PushDuration = 0.1f;
	public float ReleaseDuration = 0.1f;
	public float SinkDuration = 0.3f;
	public float WrongFlashTime = 0.5f;

	public float PunchAmplitudeModifier = 1f;

	public VoidDelegate OnPush;

	protected bool isBeingPushed;

	[SerializeField]
	protected string term;

	protected bool hasRestPosition;
	protected Vector3 restPosition;

	public bool IsStayingDown { get; set; }

	public virtual void Awake()
	{
		SaveRestPosition();
		SetLEDState(LEDState.Off);
	}

	/// <summary>
	/// The local position a released button returns to, taken the first time it is needed.
	/// </summary>
	protected void SaveRestPosition()
	{
		if (!hasRestPosition)
		{
			restPosition = transform.localPosition;
			hasRestPosition = true;
		}
	}

	protected Vector3 GetAnimationTarget(AnimationState state)
	{
		SaveRestPosition();
		switch (state)
		{
		case AnimationState.PushDown:
			return restPosition + Vector3.down * PushDistance;
		case AnimationState.Sink:
			return restPosition + Vector3.down * SinkDistance;
		default:
			return restPosition;
		}
	}

	public void SetAnimation(AnimationState state)
	{
		LeanTween.cancel(gameObject);
		float duration = state == AnimationState.PushDown ? PushDuration : (state == AnimationState.Release ? ReleaseDuration : SinkDuration);
		LeanTween.moveLocal(gameObject, GetAnimationTarget(state), duration).setEase(LeanTweenType.easeOutQuint);
	}

	public void SetAnimationNoTween(AnimationState state)
	{
		LeanTween.cancel(gameObject);
		transform.localPosition = GetAnimationTarget(state);
	}

	public void SetLEDState(LEDState state)
	{
		if (LEDCorrect != null)
		{
			LEDCorrect.SetActive(state == LEDState.Correct);
		}
		if (LEDWrong != null)
		{
			LEDWrong.SetActive(state == LEDState.Wrong);
		}
	}

	public IEnumerator FlashWrongRoutine()
	{
		SetLEDState(LEDState.Wrong);
		yield return new WaitForSeconds(WrongFlashTime);
		SetLEDState(LEDState.Off);
	}

	public void SetTerm(string newTerm)
	{
		term = newTerm;
		Localization.SetTerm(newTerm, Text.gameObject);
	}

	public string GetTerm()
	{
		return term;
	}

	public virtual void ShowPressed()
	{
	}

	[ContextMenu("Interact")]
	public override void Interact()
	{
		base.Interact();
		if (ParentComponent != null && ParentComponent.IsLocked())
		{
			return;
		}
		// A button kept down by a correct press ignores further presses.
		if (!IsStayingDown)
		{
			StopAllCoroutines();
			ShowPressed();
			isBeingPushed = true;
			SetAnimation(AnimationState.PushDown);
			if (ParentComponent != null && ParentComponent.ButtonDown(ButtonIndex))
			{
				IsStayingDown = true;
				SetLEDState(LEDState.Correct);
			}
			else if (gameObject.activeInHierarchy)
			{
				StartCoroutine(FlashWrongRoutine());
			}
			if (OnPush != null)
			{
				OnPush();
			}
			KTInputManager.Instance.AddInteractionPunch(transform.position, AbstractHapticUtil.HapticType.KeypadButton, PunchAmplitudeModifier, 0.75f, 0.3f);
			MasterAudio.PlaySound3DAtTransformAndForget("press-in", transform);
		}
	}

	public override void InteractEnded()
	{
		if (ParentComponent != null && ParentComponent.IsLocked())
		{
			return;
		}
		if (isBeingPushed && !IsStayingDown)
		{
			SetAnimation(AnimationState.Release);
			MasterAudio.PlaySound3DAtTransformAndForget("press-release", transform);
			if (ParentComponent != null)
			{
				ParentComponent.ButtonUp(ButtonIndex);
			}
		}
		isBeingPushed = false;
		base.InteractEnded();
	}
}
