/*
 * Shows one page of the wire sequence and judges cuts on it. InitPage binds the page's consecutive
 * entries of the shared list to wire objects and destroys the unused ones. Each wire's snip marks
 * its entry snipped and strikes through the parent when the rule set says that wire should stay.
 * The parent calls IsValid before moving on.
 */
using System.Collections.Generic;
using Assets.Scripts.Rules;
using log4net;
using TMPro;
using UnityEngine;

public class WireSequencePage : MonoBehaviour
{
	public WireSequenceComponent ParentComponent;

	public List<WireSequenceWire> Wires;

	public TextMeshPro OneText;

	public TextMeshPro TwoText;

	public TextMeshPro ThreeText;

	private int startIndex;

	protected static ILog Logger = LogManager.GetLogger(typeof(WireSequencePage));

	public List<WireSequenceComponent.WireConfiguration> WireSequence { get; protected set; }

	public void InitPage(int index, int numPerPage, List<WireSequenceComponent.WireConfiguration> ws)
	{
		WireSequence = ws;
		startIndex = index * numPerPage;
		// Slot labels are global and 1-based: page index 1 with 3 per page shows 4, 5 and 6.
		OneText.text = string.Empty + (startIndex + 1);
		TwoText.text = string.Empty + (startIndex + 2);
		ThreeText.text = string.Empty + (startIndex + 3);
		for (int i = startIndex; i < startIndex + numPerPage; i++)
		{
			WireSequenceComponent.WireConfiguration wireConfiguration = WireSequence[i];
			// Wires form a grid with one row per slot and one column per end position. With 3 per
			// page, slot 1 ending at column 2 uses Wires[5].
			WireSequenceWire wireSequenceWire = Wires[(i - startIndex) * numPerPage + wireConfiguration.To];
			if (!wireConfiguration.NoWire)
			{
				wireSequenceWire.OnSnippedEvent += OnWireSnipped;
				wireConfiguration.Wire = wireSequenceWire;
				WireSequence[i] = wireConfiguration;
				wireSequenceWire.gameObject.SetActive(value: true);
				wireSequenceWire.SetColor(wireConfiguration.Color);
			}
		}
		for (int i = Wires.Count - 1; i >= 0; i--)
		{
			if (!Wires[i].gameObject.activeSelf)
			{
				// Every wire not enabled above is destroyed, but its entry stays in Wires.
				Object.Destroy(Wires[i].gameObject);
			}
		}
	}

	public void InitFinishedPage()
	{
		for (int i = Wires.Count - 1; i >= 0; i--)
		{
			if (!Wires[i].gameObject.activeSelf)
			{
				Object.Destroy(Wires[i].gameObject);
			}
		}
	}

	protected void OnWireSnipped(WireSequenceWire wire)
	{
		WireSequenceComponent.WireConfiguration wireConfiguration;
		// Starts as a blank sentinel. It stays blank only when no entry in the whole list
		// references this wire.
		WireSequenceComponent.WireConfiguration snippedConfiguration = (wireConfiguration = new WireSequenceComponent.WireConfiguration
		{
			NoWire = true
		});
		for (int i = 0; i < WireSequence.Count; i++)
		{
			wireConfiguration = WireSequence[i];
			if (wireConfiguration.Wire == wire)
			{
				snippedConfiguration = WireSequence[i];
				snippedConfiguration.IsSnipped = true;
				WireSequence[i] = snippedConfiguration;
				break;
			}
		}
		if (snippedConfiguration.NoWire)
		{
			Logger.Error("A wire was snipped that is not a part of this page of the sequence. This is bad, 'cause I don't know what to do!");
			return;
		}
		ParentComponent.PlayerStarted();
		Logger.Info($"Snipped wire of color {snippedConfiguration.Color} of number {snippedConfiguration.Number} to index {snippedConfiguration.To}");
		// A correct cut needs nothing more here; progress is checked later through IsValid.
		if (!Assets.Scripts.Rules.RuleManager.Instance.WireSequenceRuleSet.ShouldBeSnipped(snippedConfiguration.Color, snippedConfiguration.Number, snippedConfiguration.To))
		{
			ParentComponent.HandleWrongWireCut();
		}
	}

	public bool IsValid()
	{
		bool result = true;
		for (int i = startIndex; i < startIndex + Assets.Scripts.Rules.WireSequenceRuleSetGenerator.NUM_PER_PAGE; i++)
		{
			// Blank slots and wrongly cut wires do not affect the result; only a wire that should
			// be cut but is still intact makes the page invalid.
			if (!WireSequence[i].NoWire && Assets.Scripts.Rules.RuleManager.Instance.WireSequenceRuleSet.ShouldBeSnipped(WireSequence[i].Color, WireSequence[i].Number, WireSequence[i].To) && !WireSequence[i].Wire.Snipped)
			{
				result = false;
			}
		}
		return result;
	}
}
