using System.Collections;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Rules;
using TMPro;
using UnityEngine;

/// <summary>
/// Memory module: each stage shows a digit and four labelled buttons, and the memory rule set
/// names the button position to press. NUM_STAGES right presses in a row pass it; a wrong press
/// strikes and starts again from the first stage.
/// </summary>
public class MemoryComponent : BombComponent, IButtonParent
{
	public static readonly int NUM_STAGES = 5;

	public static readonly int NUM_BUTTONS = 4;

	public KeypadButton[] Buttons;

	public TextMeshPro DisplayText;

	public float TimeBetweenStages = 1f;

	public int CurrentStage { get; protected set; }

	/// <summary>
	/// False while a stage is being set up, when presses are ignored.
	/// </summary>
	public bool IsInputValid { get; protected set; }

	protected override void Awake()
	{
		base.Awake();
		ComponentType = ComponentTypeEnum.Memory;
		for (int i = 0; i < Buttons.Length; i++)
		{
			Buttons[i].ParentComponent = this;
			Buttons[i].ButtonIndex = i;
		}
	}

	protected override void Start()
	{
		base.Start();
		DisplayText.text = string.Empty;
	}

	public override void Activate()
	{
		base.Activate();
		CurrentStage = 0;
		SetRandomState();
	}

	/// <summary>
	/// A digit from 1 to 4 on the display and the labels 1 to 4 in a random order.
	/// </summary>
	protected void SetRandomState()
	{
		DisplayText.text = Random.Range(1, NUM_BUTTONS + 1).ToString();
		List<int> labels = new List<int>();
		for (int i = 1; i <= NUM_BUTTONS; i++)
		{
			labels.Add(i);
		}
		labels.Shuffle();
		for (int i = 0; i < Buttons.Length; i++)
		{
			Buttons[i].Text.text = labels[i].ToString();
		}
		IsInputValid = true;
		logger.DebugFormat("Stage {0}: display {1}", CurrentStage, DisplayText.text);
	}

	protected IEnumerator NextStageRoutine()
	{
		IsInputValid = false;
		DisplayText.text = string.Empty;
		yield return new WaitForSeconds(TimeBetweenStages);
		SetRandomState();
	}

	public bool ButtonDown(int index)
	{
		if (!IsActive || !IsInputValid || IsSolved)
		{
			return false;
		}
		MemoryRuleSet ruleSet = RuleManager.Instance.MemoryRuleSet;
		int correctIndex = ruleSet.ExecuteRuleList(this, ruleSet.RulesDictionary[CurrentStage]);
		if (index == correctIndex)
		{
			CurrentStage++;
			if (CurrentStage >= NUM_STAGES)
			{
				IsInputValid = false;
				HandlePass();
				return false;
			}
		}
		else
		{
			logger.DebugFormat("Pressed position {0} but the rules name {1}", index, correctIndex);
			CurrentStage = 0;
			HandleStrike(InteractionTypeEnum.PushButton);
		}
		if (!Bomb.HasDetonated)
		{
			StartCoroutine(NextStageRoutine());
		}
		else
		{
			IsInputValid = false;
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
