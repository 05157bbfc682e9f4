/*
 * Password module: spinners stay blank until Activate, which pulls a word and per-position letter
 * lists from the rule set and loads one list into each spinner. Pressing submit reads every
 * spinner's current letter in order and passes on an exact match with the word, or strikes
 * otherwise.
 */
using BombGame;
using Assets.Scripts.Rules;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PasswordComponent : BombComponent, IButtonParent
{
	public List<CharSpinner> Spinners;

	public string CorrectWord { get; protected set; }

	public GameObject DisplayOn;
	public GameObject DisplayOff;
	public GameObject DisplayGlow;

	public KeypadButton SubmitButton;

	PasswordRuleSet ruleSet;

	protected override void Awake()
	{
		base.Awake();

		ComponentType = Assets.Scripts.Missions.ComponentTypeEnum.Password;
	}

	protected override void Start()
	{
		base.Start();

		// The spinner letters stay hidden until Activate turns the display on.
		for (int i = 0; i < Spinners.Count; i++)
		{
			Spinners[i].Display.GetComponent<Renderer>().enabled = false;
		}

		DisplayOff.SetActive(true);
		DisplayOn.SetActive(false);
		DisplayGlow.SetActive(false);
	}

	public override void Activate()
	{
		base.Activate();
		
		for (int i = 0; i < Spinners.Count; i++)
		{
			Spinners[i].Display.GetComponent<Renderer>().enabled = true;
		}

		DisplayOff.SetActive(false);
		DisplayOn.SetActive(true);
		DisplayGlow.SetActive(true);

		Init();
	}

	void Init()
	{		
		ruleSet = RuleManager.Instance.PasswordRuleSet;

		// Pick a word
		CorrectWord = ruleSet.GetWord();

		// Set the letter per the rules
		List<List<char>> values = ruleSet.GetCharacterValues(CorrectWord);
		for (int i = 0; i < Spinners.Count; i++)
		{
			Spinners[i].Options = new List<char>(values[i]);
			Spinners[i].UpdateDisplay();
		}

		// The submit button is linked to this module only after activation.
		SubmitButton.ParentComponent = this;
	}

	/// <summary>
	/// Any button index counts as submit. The joined letters are compared with the word using
	/// ordinal, case-sensitive string equality.
	/// </summary>
	public bool ButtonDown(int index)
	{
		string input = String.Empty;
		// Build the string
		for (int i = 0; i < Spinners.Count; i++)
		{
			input += Spinners[i].GetCurrentChar();
		}

		if (input == CorrectWord)
		{
			logger.Debug(String.Format("Password Pass Input: {0} Real Password: {1}", input, CorrectWord));
			HandlePass();
		}
		else
		{
			logger.Debug(String.Format("Password Strike Input: {0} Real Password: {1}", input, CorrectWord));
			HandleStrike(Assets.Scripts.Records.InteractionTypeEnum.PushButton);
		}

		// The return value is always false, whether the press passed or struck.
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
}
