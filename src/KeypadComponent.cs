using System.Collections.Generic;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Rules;
using UnityEngine;

/// <summary>
/// The keypad module: four buttons with symbols taken from one column of the keypad rule set.
/// They must be pressed in the order the symbols have in that column; a right press stays down, a
/// wrong one strikes.
/// </summary>
public class KeypadComponent : BombComponent, IButtonParent
{
	public KeypadButton[] buttons;

	/// <summary>
	/// The symbol on each button, by button index.
	/// </summary>
	public List<string> Symbols { get; protected set; }

	protected int numPressed;

	protected override void Awake()
	{
		base.Awake();
		ComponentType = ComponentTypeEnum.Keypad;
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].ParentComponent = this;
			buttons[i].ButtonIndex = i;
		}
	}

	protected override void Start()
	{
		base.Start();
		List<string> column = new List<string>(RuleManager.Instance.KeypadRuleSet.Columns[Random.Range(0, RuleManager.Instance.KeypadRuleSet.Columns.Count)]);
		Symbols = new List<string>();
		for (int i = 0; i < buttons.Length; i++)
		{
			int index = Random.Range(0, column.Count);
			Symbols.Add(column[index]);
			column.RemoveAt(index);
			buttons[i].Text.text = Symbols[i];
		}
		logger.DebugFormat("Keypad symbols: {0}", string.Join(" ", Symbols.ToArray()));
	}

	public bool ButtonDown(int index)
	{
		if (!IsActive || IsSolved)
		{
			return false;
		}
		if (Events.BombComponentEvents.OnKeypadButtonPushed != null)
		{
			Events.BombComponentEvents.OnKeypadButtonPushed(this, buttons[index]);
		}
		List<int> solution = RuleManager.Instance.KeypadRuleSet.GetSolution(this);
		if (solution[numPressed] == index)
		{
			numPressed++;
			if (numPressed == buttons.Length)
			{
				HandlePass();
			}
			return true;
		}
		logger.DebugFormat("Pressed button {0} but the next in order is {1}", index, solution[numPressed]);
		HandleStrike(InteractionTypeEnum.PushButton);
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
