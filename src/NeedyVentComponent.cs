/*
 * Vent gas needy module: each activation asks either to vent (90%) or to detonate (10%), and the
 * yes and no keypad buttons answer. Each answer types its localized word onto the display, then
 * resolves. Yes solves a vent prompt, and yes to detonate strikes but still solves. No to detonate
 * solves, while no to vent only flashes a notice and leaves the timer running. displayChanging
 * blocks input until the animation is done.
 */
using BombGame;
using System.Collections;
using TMPro;
using UnityEngine;

public class NeedyVentComponent : NeedyComponent, IButtonParent
{
	//Configurables
	private const float KEY_SPEED = 0.5f;
	private const float BLINK_SPEED = 0.4f;
	private const float DETONATE_CHANCE = 0.1f;

	public enum QuestionEnum
	{
		VENT,
		DETONATE
	}

	/// <summary>
	/// True while an answer is being typed or flashed; ButtonDown ignores every press during that
	/// time.
	/// </summary>
	private bool displayChanging;

	// Vent
	public GameObject VentText;
	public GameObject DetonateText;
	public GameObject VentingCompleteText;
	public GameObject PreventsText;

	public TextMeshPro InputText;

	public QuestionEnum Question
	{
		get;
		protected set;
	}

	public KeypadButton YesButton;
	public KeypadButton NoButton;

	protected override void Awake()
	{
		base.Awake();

		ComponentType = Assets.Scripts.Missions.ComponentTypeEnum.NeedyVentGas;
	}

	protected override void Start()
	{
		base.Start();

		// Index 0 means yes and anything else means no in ButtonDown.
		YesButton.ParentComponent = this;
		YesButton.ButtonIndex = 0;
		NoButton.ParentComponent = this;
		NoButton.ButtonIndex = 1;

		DetonateText.SetActive(false);
		PreventsText.SetActive(false);
		VentText.SetActive(false);
		VentingCompleteText.SetActive(false);

		// Sets how many seconds before expiry the base warning fires.
		timer.WarnTime = 3f;

		InputText.text = string.Empty;
	}

	[ContextMenu("Start")]
	protected override void ResetAndStart()
	{
		base.ResetAndStart();

		PreventsText.SetActive(false);
		VentingCompleteText.SetActive(false);
		VentText.SetActive(false);
		DetonateText.SetActive(false);

		InputText.text = string.Empty;

		var random = UnityEngine.Random.value;
		// Random.value runs from 0 to 1, so values below 0.1 choose the detonate prompt, roughly
		// one round in ten.
		if (random < DETONATE_CHANCE)
		{
			Question = QuestionEnum.DETONATE;
		}
		else
		{
			Question = QuestionEnum.VENT;
		}
		switch (Question)
		{
			case QuestionEnum.VENT:
				VentText.SetActive(true);
				break;
			case QuestionEnum.DETONATE:
				DetonateText.SetActive(true);
				break;
		}
	}

	protected override void OnTimerExpired()
	{
		// The base call runs first and schedules the cooldown restart; the strike is recorded
		// afterwards.
		base.OnTimerExpired();
		HandleStrike(Assets.Scripts.Records.InteractionTypeEnum.Needy);

		PreventsText.SetActive(false);
		VentText.SetActive(false);
		VentingCompleteText.SetActive(false);
	}

	IEnumerator ShowYes()
	{
		displayChanging = true;
		var answer = Localization.GetLocalizedString("NeedyVentComponent/label_yes").ToUpper();
		var totalKeyTimeInEnglish = 1.5f;
		// Typing always takes 1.5 s in total, whatever the localized word's length: a three-letter
		// word gets 0.5 s per letter.
		var normalizedTimePerKey = totalKeyTimeInEnglish / answer.Length;
		for (var i = 0; i < answer.Length; i++)
		{
			InputText.text += answer[i];

			yield return new WaitForSeconds(normalizedTimePerKey);
		}

		yield return new WaitForSeconds(KEY_SPEED);
		// Input unlocks before the outcome is applied; OnSolved then leaves Running, so further
		// presses are ignored anyway.
		displayChanging = false;

		switch (Question)
		{
			case QuestionEnum.DETONATE:
				// A yes on the detonate prompt costs a strike, yet the round still ends through
				// OnSolved.
				HandleStrike(Assets.Scripts.Records.InteractionTypeEnum.PushButton);
				OnSolved();
				DetonateText.SetActive(false);
				InputText.text = string.Empty;
				break;
			case QuestionEnum.VENT:
				VentingCompleteText.SetActive(true);
				VentText.SetActive(false);
				InputText.text = string.Empty;
				OnSolved();
				break;
		}
	}

	IEnumerator ShowNo()
	{
		displayChanging = true;
		var answer = Localization.GetLocalizedString("NeedyVentComponent/label_no").ToUpper();
		var totalKeyTimeInEnglish = 1.0f;
		var normalizedTimePerKey = totalKeyTimeInEnglish / answer.Length;
		for (var i = 0; i < answer.Length; i++)
		{
			InputText.text += answer[i];

			yield return new WaitForSeconds(normalizedTimePerKey);
		}

		yield return new WaitForSeconds(KEY_SPEED);

		// Input stays locked through the whole vent branch below, about 3.3 s of flashing after
		// typing.
		switch (Question)
		{
			case QuestionEnum.VENT:
				VentText.SetActive(false);
				InputText.text = string.Empty;
				PreventsText.SetActive(true);
				yield return new WaitForSeconds(0.75f);

				PreventsText.SetActive(false);
				yield return new WaitForSeconds(BLINK_SPEED);
				PreventsText.SetActive(true);
				yield return new WaitForSeconds(0.75f);

				PreventsText.SetActive(false);
				yield return new WaitForSeconds(BLINK_SPEED);
				PreventsText.SetActive(true);
				yield return new WaitForSeconds(1f);

				VentText.SetActive(true);
				PreventsText.SetActive(false);

				displayChanging = false;
				break;
			case QuestionEnum.DETONATE:
				DetonateText.SetActive(false);

				displayChanging = false;
				InputText.text = string.Empty;

				OnSolved();
				break;
		}
	}

	public bool ButtonDown(int index)
	{
		if (displayChanging)
		{
			return false;
		}

		// Presses outside Running have no effect. The method always returns false.
		if (State == NeedyStateEnum.Running)
		{
			if (index == 0)
			{
				StartCoroutine(ShowYes());
			}
			else
			{
				StartCoroutine(ShowNo());
			}
		}

		return false;
	}

	public bool ButtonUp(int index)
	{
		return false;
	}

	public bool IsLocked()
	{
		return Bomb.HasDetonated;
	}

	public override void TurnOff(bool solved)
	{
		base.TurnOff(solved);

		VentText.SetActive(false);
		VentingCompleteText.SetActive(false);
		PreventsText.SetActive(false);

		InputText.text = string.Empty;
	}
}
