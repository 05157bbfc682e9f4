/*
 * Sets up a Venn wire module. At start it keeps a random four to six of the placed wires, destroys
 * the rest and numbers the survivors. It then gives each survivor a random color, LED and symbol,
 * overwrites one random wire with a state the rule set says needs cutting, and only then prunes
 * every wire to its single color mesh. Wires report cuts through WireSnipped, which strikes on a
 * wrong cut and passes once every wire that needs cutting is snipped.
 */
#region

using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

#endregion

namespace Assets.Scripts.Components.VennWire
{
public class VennWireComponent : BombComponent, IWireParent
{
	public static readonly int MIN_WIRES = 4;

	public static readonly int MAX_WIRES = 6;

	/// <summary>
	/// Every wire placed on the module. RemoveRange in Start needs at least numWires entries, so it
	/// must hold at least MAX_WIRES.
	/// </summary>
	public VennSnippableWire[] Wires;

	public VennSnippableWire[] ActiveWires { get; protected set; }

	protected override void Awake()
	{
		base.Awake();

		ComponentType = Missions.ComponentTypeEnum.Venn;
	}

	protected override void Start()
	{
		base.Start();

		var selectable = GetComponent<Selectable>();

		// Pick the total number of wires, 4-6 inclusive
		var numWires = (int) (Random.value * MAX_WIRES) + MIN_WIRES;
		// Random.value lies in [0, 1], so the sum runs from 4 to 10 before clamping: 0.1 gives 4,
		// 0.2 gives 5, and 0.5 gives 7, clamped to 6.
		numWires = Mathf.Clamp(numWires, MIN_WIRES, MAX_WIRES);

		// Destroy unused wires
		var wiresToDestroy = new List<VennSnippableWire>(Wires);
		wiresToDestroy.Shuffle();
		// After the shuffle, dropping the first numWires entries leaves a random Wires.Length -
		// numWires wires to destroy.
		wiresToDestroy.RemoveRange(0, numWires);
		for ( var i = 0; i < wiresToDestroy.Count; i++ )
		{
			wiresToDestroy[i].DestroyAllColors();
			Destroy(wiresToDestroy[i].gameObject);
		}

		// Collect the remaining wires
		ActiveWires = new VennSnippableWire[numWires];
		var j = 0;
		// Walking Wires in order keeps the survivors in their layout order and numbers them 0 to
		// numWires-1. The selectable's Children must have room for numWires entries.
		for ( var i = 0; i < Wires.Length; i++ )
		{
			var wire = Wires[i];

			if ( !wiresToDestroy.Contains(wire) )
			{
				ActiveWires[j] = wire;
				ActiveWires[j].WireIndex = j;
				ActiveWires[j].ParentComponent = this;

				// Pass the highlight interface as a child
				selectable.Children[j] = wire.GetComponent<Selectable>();
				wire.GetComponent<Selectable>().Parent = selectable;

				j++;
			}
		}

        SetRandomWireStates();
	}

	public override void Activate()
	{
		base.Activate();

		for ( var i = 0; i < ActiveWires.Length; i++ )
		{
			ActiveWires[i].Activate();
		}
	}

	protected void SetRandomWireStates()
	{
		var allColors = (VennWireColor[]) System.Enum.GetValues(typeof(VennWireColor));
		var allPossibleColors = new List<VennWireColor>(allColors);
		// Collects every enum value plus each OR of two values, skipping duplicates, then drops
		// None, so both single and two-color wires can be drawn.
		for ( var i = 0; i < allColors.Length; i++ )
		{
			for ( var j = 0; j < allColors.Length; j++ )
			{
				var combo = allColors[i] | allColors[j];
				if ( !allPossibleColors.Contains(combo) ) allPossibleColors.Add(combo);
			}
		}
		allPossibleColors.Remove(VennWireColor.None);

		for ( var i = 0; i < ActiveWires.Length; i++ )
		{
			var color = allPossibleColors[Random.Range(0, allPossibleColors.Count)];
			var led = Random.value > 0.5f;
			var symbol = Random.value > 0.5f;

			ActiveWires[i].SetState(color, led, symbol);
		}

		// Cut the special wire
		var ruleSet = Rules.RuleManager.Instance.VennWireRuleSet;
		var divergentStates = ruleSet.GetStatesThatRequiresCutting();
		var divergentState = divergentStates[Random.Range(0, divergentStates.Count)];
		// Maps the chosen state to a color: red and blue give Red|Blue, red alone gives Red, blue
		// alone gives Blue, and neither gives White. The state list must not be empty.
		var divergentColor = VennWireColor.White;
		if ( divergentState.HasRed )
		{
			divergentColor = VennWireColor.Red;
			if ( divergentState.HasBlue ) divergentColor |= VennWireColor.Blue;
		}
		else if ( divergentState.HasBlue )
		{
			divergentColor = VennWireColor.Blue;
		}

		var divergentWire = ActiveWires[Random.Range(0, ActiveWires.Length)];
		// SetColor still works here because only RemoveUnneededColors locks the color. Pruning
		// before this call would make it log an error and keep the random color.
		divergentWire.SetState(divergentColor, divergentState.HasLED, divergentState.HasSymbol);

		// Remove any unused colours from the skinned meshes
		for ( var i = 0; i < ActiveWires.Length; i++ )
		{
			ActiveWires[i].RemoveUnneededColors();
		}
	}

	public void WireSnipped(int indexOfCutWire)
	{
		var ruleSet = Rules.RuleManager.Instance.VennWireRuleSet;
		var shouldBeCut = ruleSet.ShouldWireBeSnipped(this, indexOfCutWire);
		if ( shouldBeCut )
		{
			logger.DebugFormat("Wire snipped correctly: {0}!", indexOfCutWire);

			// Check to see if this was the last wire that needed to be snipped
			if ( !IsSolved && AreAllWiresSnippedCorrectly() )
			{
				logger.Debug("All wires snipped correctly!");
				HandlePass();
			}
		}
		else
		{
			logger.DebugFormat("Wire snipped INCORRECTLY: {0}!", indexOfCutWire);

			// Otherwise, fail!
			HandleStrike(Records.InteractionTypeEnum.CutWire);
		}

        LogSolution();
    }

	protected bool AreAllWiresSnippedCorrectly()
	{
		var ruleSet = Rules.RuleManager.Instance.VennWireRuleSet;

		foreach ( var wire in ActiveWires )
		{
            // Returns false at the first wire that should be cut but is still whole. Wires cut
            // wrongly are not checked here, since they already caused a strike.
            if ( ruleSet.ShouldWireBeSnipped(this, wire.WireIndex, false) && !wire.Snipped )
			{                
				return false;
			}
		}

		return true;
	}

    protected void LogSolution()
    {
        var ruleSet = Rules.RuleManager.Instance.VennWireRuleSet;

        foreach(VennSnippableWire wire in ActiveWires)
        {
            logger.DebugFormat("Wire {0} should {1}be snipped. (IsSnipped={2})", wire.WireIndex, ruleSet.ShouldWireBeSnipped(this, wire.WireIndex) ? string.Empty : "not ", wire.Snipped);
        }
    }
}
}
