using System;
using Assets.Scripts.Input;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Rules;
using BombGame;
using UnityEngine;

/// <summary>
/// The big button module: a coloured button with a word on it. The button rule set says whether
/// to tap it or to hold it; a held button lights a strip, whose colour gives the digit the timer
/// must show when it is let go.
/// </summary>
public class ButtonComponent : BombComponent, PressableButton.IParent
{
	public PressableButton Button;

	public GameObject LED_Off;

	/// <summary>
	/// One strip light for each BigButtonLEDColor, in the enum's order.
	/// </summary>
	public GameObject[] StripLights;

	/// <summary>
	/// A press longer than this is a hold.
	/// </summary>
	public float HoldThreshold = 0.5f;

	public ButtonColor ButtonColor { get; protected set; }

	public ButtonInstruction ButtonInstruction { get; protected set; }

	public BigButtonLEDColor IndicatorColor { get; protected set; }

	public bool IsHolding { get; protected set; }

	/// <summary>
	/// -1 while the button is up.
	/// </summary>
	protected float heldDuration = -1f;

	protected override void Awake()
	{
		base.Awake();
		ComponentType = ComponentTypeEnum.BigButton;
	}

	protected override void Start()
	{
		base.Start();
		Button.parentComponent = this;
		Array colors = Enum.GetValues(typeof(ButtonColor));
		ButtonColor = (ButtonColor)colors.GetValue(UnityEngine.Random.Range(0, colors.Length));
		Array instructions = Enum.GetValues(typeof(ButtonInstruction));
		ButtonInstruction = (ButtonInstruction)instructions.GetValue(UnityEngine.Random.Range(0, instructions.Length));
		Button.SetColor(ButtonColor);
		Button.SetTerm(GetButtonInstructionTerm(ButtonInstruction));
		SetIndicatorOff();
		logger.DebugFormat("Big button: {0} {1}", ButtonColor, ButtonInstruction);
	}

	protected void Update()
	{
		if (heldDuration > HoldThreshold && !IsHolding)
		{
			IsHolding = true;
			Array strips = Enum.GetValues(typeof(BigButtonLEDColor));
			IndicatorColor = (BigButtonLEDColor)strips.GetValue(UnityEngine.Random.Range(0, strips.Length));
			SetIndicatorOn();
		}
		if (heldDuration > -1f)
		{
			heldDuration += Time.deltaTime;
		}
	}

	protected static string GetButtonInstructionTerm(ButtonInstruction instruction)
	{
		switch (instruction)
		{
		case ButtonInstruction.Detonate:
			return "BigButton/rule_detonate";
		case ButtonInstruction.Hold:
			return "BigButton/rule_hold";
		case ButtonInstruction.Abort:
			return "BigButton/rule_abort";
		default:
			return "BigButton/rule_press";
		}
	}

	public void OnHold()
	{
		if (!IsActive || IsSolved || Bomb.HasDetonated)
		{
			return;
		}
		heldDuration = 0f;
		KTInputManager.Instance.AddInteractionPunch(transform.position, AbstractHapticUtil.HapticType.ButtonHold, 0.5f, 0.75f, 0.3f);
	}

	/// <summary>
	/// A tap is right when the rules say not to hold; a hold is right when they say to hold and
	/// the timer shows the strip's digit as the button is let go.
	/// </summary>
	public void OnRelease()
	{
		if (heldDuration < 0f)
		{
			return;
		}
		bool held = IsHolding;
		heldDuration = -1f;
		IsHolding = false;
		SetIndicatorOff();
		if (held)
		{
			KTInputManager.Instance.AddInteractionPunch(transform.position, AbstractHapticUtil.HapticType.ButtonRelease, -0.35f, 0.75f, 0.3f);
		}
		if (Events.BombComponentEvents.OnButtonComponentReleased != null)
		{
			Events.BombComponentEvents.OnButtonComponentReleased(this, held);
		}

		ButtonRuleSet ruleSet = RuleManager.Instance.ButtonRuleSet;
		bool shouldHold = ruleSet.ShouldBeHeld(this);
		bool correct;
		if (held)
		{
			float timeRemaining = Bomb.GetTimer().TimeRemaining;
			correct = shouldHold && TimerShowsDigit(timeRemaining, ruleSet.GetReleaseDigit(this));
			logger.DebugFormat("Released a hold ({0} strip) at {1}; should hold: {2}", IndicatorColor, timeRemaining, shouldHold);
		}
		else
		{
			correct = !shouldHold;
			logger.DebugFormat("Tapped; should hold: {0}", shouldHold);
		}
		if (correct)
		{
			HandlePass();
		}
		else
		{
			HandleStrike(InteractionTypeEnum.PushButton);
		}
	}

	/// <summary>
	/// Whether the timer's whole seconds show the digit: minutes and seconds from a minute up,
	/// only the seconds below.
	/// </summary>
	public static bool TimerShowsDigit(float timeRemaining, int digit)
	{
		int seconds = Mathf.FloorToInt(timeRemaining);
		string shown = timeRemaining < 60f ? string.Format("{0:00}", seconds) : string.Format("{0:00}{1:00}", seconds / 60, seconds % 60);
		return shown.IndexOf((char)('0' + digit)) >= 0;
	}

	protected void SetIndicatorOn()
	{
		LED_Off.SetActive(false);
		for (int i = 0; i < StripLights.Length; i++)
		{
			StripLights[i].SetActive(i == (int)IndicatorColor);
		}
	}

	protected void SetIndicatorOff()
	{
		LED_Off.SetActive(true);
		foreach (GameObject stripLight in StripLights)
		{
			stripLight.SetActive(false);
		}
	}
}
