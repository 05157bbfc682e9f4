/*
 * Runs one Morse puzzle. Activate picks a frequency from the rule set, looks up and localizes its
 * word, and starts BlinkRoutine, which flashes that word on the lamp forever. Presses come back
 * through ButtonDown by button index: up and down step an index into the rule set's frequency
 * list, and transmit compares the shown frequency with the chosen one, then either passes and
 * stops the lamp or strikes.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Rules;
using TMPro;
using UnityEngine;

/// <summary>
/// Morse module: a lamp blinks a word over and over, and the Morse rule set pairs that word with a
/// frequency. The player steps the dial through the rule set's frequencies and transmits; the
/// right frequency passes, any other strikes.
/// </summary>
public class MorseCodeComponent : BombComponent, IButtonParent
{
	/// <summary>
	/// These indices are given to the buttons in Awake and read back in ButtonDown, where any index
	/// other than up and down counts as transmit.
	/// </summary>
	protected const int UP_INDEX = 0;
	protected const int DOWN_INDEX = 1;
	protected const int TRANSMIT_INDEX = 2;

	/// <summary>
	/// International Morse code for the letters.
	/// </summary>
	protected static readonly Dictionary<char, string> MorseLetters = new Dictionary<char, string>
	{
		{ 'A', ".-" }, { 'B', "-..." }, { 'C', "-.-." }, { 'D', "-.." }, { 'E', "." }, { 'F', "..-." },
		{ 'G', "--." }, { 'H', "...." }, { 'I', ".." }, { 'J', ".---" }, { 'K', "-.-" }, { 'L', ".-.." },
		{ 'M', "--" }, { 'N', "-." }, { 'O', "---" }, { 'P', ".--." }, { 'Q', "--.-" }, { 'R', ".-." },
		{ 'S', "..." }, { 'T', "-" }, { 'U', "..-" }, { 'V', "...-" }, { 'W', ".--" }, { 'X', "-..-" },
		{ 'Y', "-.--" }, { 'Z', "--.." }
	};

	public KeypadButton UpButton;
	public KeypadButton DownButton;
	public KeypadButton TransmitButton;

	public GameObject LampOn;
	public GameObject LampOff;

	public TextMeshPro FrequencyText;

	/// <summary>
	/// Length of a dot; a dash is three, the gap between letters three and between repeats seven.
	/// </summary>
	public float DotTime = 0.25f;

	public int ChosenFrequency { get; protected set; }

	public int CurrentFrequencyIndex { get; protected set; }

	protected string chosenWord;

	protected override void Awake()
	{
		base.Awake();
		ComponentType = ComponentTypeEnum.Morse;
		UpButton.ParentComponent = this;
		UpButton.ButtonIndex = UP_INDEX;
		DownButton.ParentComponent = this;
		DownButton.ButtonIndex = DOWN_INDEX;
		TransmitButton.ParentComponent = this;
		TransmitButton.ButtonIndex = TRANSMIT_INDEX;
	}

	protected override void Start()
	{
		base.Start();
		SetLamp(false);
		FrequencyText.text = string.Empty;
	}

	public override void Activate()
	{
		base.Activate();
		MorseCodeRuleSet ruleSet = RuleManager.Instance.MorseCodeRuleSet;
		ChosenFrequency = ruleSet.ValidFrequencies[Random.Range(0, ruleSet.ValidFrequencies.Count)];
		// The word is localized and upper-cased so that its letters match the table's keys.
		chosenWord = Localization.GetLocalizedString(ruleSet.GetWordTerm(ChosenFrequency)).ToUpperInvariant();
		CurrentFrequencyIndex = 0;
		UpdateFrequencyText();
		logger.DebugFormat("Chosen frequency {0}: {1}", ChosenFrequency, chosenWord);
		StartCoroutine(BlinkRoutine());
	}

	protected IEnumerator BlinkRoutine()
	{
		while (true)
		{
			foreach (char letter in chosenWord)
			{
				string code;
				if (!MorseLetters.TryGetValue(letter, out code))
				{
					// Characters with no code, such as spaces or accented letters, are skipped
					// without using any lamp time.
					continue;
				}
				foreach (char symbol in code)
				{
					SetLamp(true);
					// Each symbol is lit for one dot or three and followed by one dot of dark. The
					// two extra dots after a letter make the letter gap three, and the four after
					// the word, added to those three, make the repeat gap seven.
					yield return new WaitForSeconds(symbol == '-' ? DotTime * 3f : DotTime);
					SetLamp(false);
					yield return new WaitForSeconds(DotTime);
				}
				yield return new WaitForSeconds(DotTime * 2f);
			}
			yield return new WaitForSeconds(DotTime * 4f);
		}
	}

	protected void SetLamp(bool on)
	{
		LampOn.SetActive(on);
		LampOff.SetActive(!on);
	}

	protected void UpdateFrequencyText()
	{
		int frequency = RuleManager.Instance.MorseCodeRuleSet.ValidFrequencies[CurrentFrequencyIndex];
		// The stored value is written after "3.", so a value of 545 shows as 3.545 MHz.
		FrequencyText.text = string.Format("3.{0} MHz", frequency);
	}

	public bool ButtonDown(int index)
	{
		if (!IsActive || IsSolved)
		{
			return false;
		}
		List<int> frequencies = RuleManager.Instance.MorseCodeRuleSet.ValidFrequencies;
		switch (index)
		{
		case UP_INDEX:
			// Up and down clamp at the ends of the list instead of wrapping around.
			CurrentFrequencyIndex = Mathf.Min(CurrentFrequencyIndex + 1, frequencies.Count - 1);
			UpdateFrequencyText();
			break;
		case DOWN_INDEX:
			CurrentFrequencyIndex = Mathf.Max(CurrentFrequencyIndex - 1, 0);
			UpdateFrequencyText();
			break;
		default:
			if (frequencies[CurrentFrequencyIndex] == ChosenFrequency)
			{
				logger.DebugFormat("Transmitted on {0}: right", ChosenFrequency);
				// Stopping the blink coroutine and turning the lamp off leaves a solved module
				// dark.
				StopAllCoroutines();
				SetLamp(false);
				HandlePass();
			}
			else
			{
				logger.DebugFormat("Transmitted on {0}, but the word is on {1}", frequencies[CurrentFrequencyIndex], ChosenFrequency);
				HandleStrike(InteractionTypeEnum.PushButton);
			}
			break;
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
}
