/*
 * A wires module that trims its authored wires to a random count, gives each remaining wire an
 * index and a random colour, and registers it as a selectable child. Each cut is compared with the
 * solution index the wire rule set computes from this component's colour queries. A match passes
 * the module; anything else strikes.
 */
using System.Collections.Generic;
using Assets.Scripts.Records;
using Assets.Scripts.Rules;
using UnityEngine;

public class WireSetComponent : BombComponent, IWireParent
{
	public List<SnippableWire> wires;

	public static readonly int MIN_WIRES = 3;

	public static readonly int MAX_WIRES = 6;

	private Selectable selectable;

	public int WireCount => wires.Count;

	protected override void Awake()
	{
		base.Awake();
		ComponentType = Assets.Scripts.Missions.ComponentTypeEnum.Wires;
	}

	protected override void Start()
	{
		Selectable moduleSelectable = GetComponent<Selectable>();
		// Random.value * 6, truncated, plus 3 gives 3 to 8, which is clamped to 3 to 6. So 3, 4
		// and 5 each come up about a sixth of the time, and 6 about half.
		int rolledCount = (int)(Random.value * (float)MAX_WIRES) + MIN_WIRES;
		int targetWireCount = Mathf.Clamp(rolledCount, MIN_WIRES, MAX_WIRES);
		// If fewer wires are authored than targeted, this is negative and nothing is removed.
		int removeCount = wires.Count - targetWireCount;
		logger.DebugFormat("Num wires: {0} Removing {1} wires...", targetWireCount, removeCount);
		for (int i = 0; i < removeCount; i++)
		{
			RemoveRandomWire();
		}
		logger.DebugFormat("Wires.Count is now {0}", wires.Count);
		for (int j = 0; j < moduleSelectable.Children.Length; j++)
		{
			if (j < wires.Count)
			{
				// WireIndex matches the wire's position after removal, which is the index space
				// GetSolutionIndex and the colour queries use.
				wires[j].WireIndex = j;
				wires[j].ParentComponent = this;
				wires[j].SetRandomColor();
				moduleSelectable.Children[j] = wires[j].GetComponent<Selectable>();
				wires[j].GetComponent<Selectable>().Parent = moduleSelectable;
			}
			else
			{
				moduleSelectable.Children[j] = null;
			}
		}
	}

	protected void RemoveRandomWire()
	{
		if (wires.Count > 0)
		{
			int index = Random.Range(0, wires.Count);
			logger.DebugFormat("Removing wire {0} at index {1}", wires[index], index);
			SnippableWire snippableWire = wires[index];
			wires.RemoveAt(index);
			Object.Destroy(snippableWire.gameObject);
		}
	}

	public void WireSnipped(int indexOfCutWire)
	{
		// The solution is recomputed on every cut. The IsSolved check keeps a repeated correct cut
		// from passing the module twice.
		int solutionIndex = GetSolutionIndex();
		if (indexOfCutWire == solutionIndex)
		{
			if (!IsSolved)
			{
				logger.Debug($"Correct wire snipped: {indexOfCutWire}!");
				HandlePass();
			}
		}
		else
		{
			logger.DebugFormat("Wrong wire snipped: {0} but solution is {1}!", indexOfCutWire, solutionIndex);
			HandleStrike(InteractionTypeEnum.CutWire);
		}
	}

	protected int GetSolutionIndex()
	{
		return RuleManager.Instance.WireRuleSet.GetSolutionIndex(this);
	}

	public int GetColorCount(BombGame.WireColor color)
	{
		int count = 0;
		foreach (SnippableWire wire in wires)
		{
			if (wire.GetColor() == color)
			{
				count++;
			}
		}
		logger.DebugFormat("There are {0} {1} wires.", count, color);
		return count;
	}

	public int GetFirstIndexOfColor(BombGame.WireColor color)
	{
		for (int i = 0; i < wires.Count; i++)
		{
			if (wires[i].GetColor() == color)
			{
				return i;
			}
		}
		logger.DebugFormat("Tried to get index of Color {0} wire, but none exists.", color);
		// -1 means no wire has that colour; GetLastIndexOfColor returns the same value in that
		// case.
		return -1;
	}

	public int GetLastIndexOfColor(BombGame.WireColor color)
	{
		int result = -1;
		for (int i = 0; i < wires.Count; i++)
		{
			if (wires[i].GetColor() == color)
			{
				result = i;
			}
		}
		return result;
	}

	public BombGame.WireColor GetColorOfWireIndex(int index)
	{
		return wires[index].GetColor();
	}
}
