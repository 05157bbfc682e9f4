/*
 * Runs a three-stage button module. On activation it labels the buttons from a random term set,
 * shows a random display term and raises the buttons. The rule set judges each press. A hit
 * advances the stage, and a miss strikes; either way, unless the module is solved, the buttons
 * sink, are relabeled while hidden and rise again with a new display. Presses count only while the
 * module is active and the buttons are fully up.
 */
using TMPro;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Missions;
using Assets.Scripts.Rules;
using Newtonsoft.Json;

using Component = UnityEngine.Component;
using Random = UnityEngine.Random;

public class WhosOnFirstComponent : BombComponent, IButtonParent
{
	protected static readonly int NUM_STAGES = 3;

	protected static readonly float TIMEOUT_IN_SECONDS = 45.0f;

	/// <summary>
	/// When true, a stage with no press for TIMEOUT_IN_SECONDS gets new labels and a new display
	/// without a strike.
	/// </summary>
	public bool RefreshAfterTimeout = false;

	public float TimeBetweenStages = 1.0f;

	public Transform ButtonParent;
	public KeypadButton[] Buttons;
	public TextMeshPro DisplayText;
	public StageIndicatorBar StageIndicator;
	
	public bool ButtonsEmerged { get; protected set; }
	public int CurrentDisplayTermIndex { get; protected set; }

	protected int currentStage = 0;
	public int CurrentStage
	{
		get { return currentStage; }
		protected set
		{
			currentStage = value;
			StageIndicator.SetStage(currentStage);
		}
	}

	protected override void Awake()
	{
		base.Awake();

		ButtonsEmerged = false;

		ComponentType = ComponentTypeEnum.WhosOnFirst;

		for ( var i = 0; i < Buttons.Length; i++ )
		{
			Buttons[i].ParentComponent = this;
			Buttons[i].ButtonIndex = i;
			Buttons[i].SetTerm("General/EMPTY");
			Buttons[i].SetAnimationNoTween(KeypadButton.AnimationState.Sink);
		}

		Localization.SetTerm("General/EMPTY", DisplayText.gameObject);
	}

	public override void Activate()
	{
		base.Activate();

		if ( !Bomb.HasDetonated )
		{
			ShuffleButtonLabels();
			SetRandomState();
			StartCoroutine(TimeoutRoutine());
			StartCoroutine(EmergeButtons());
		}
	}

	protected IEnumerator SinkButtons()
	{
		ButtonsEmerged = false;
		for ( var i = 0; i < Buttons.Length; i++ )
		{
			yield return new WaitForSeconds(0.05f);
			var button = Buttons[i];
			button.SetAnimation(KeypadButton.AnimationState.Sink);
		}

		yield return new WaitForSeconds(1.0f);
	}

	protected IEnumerator EmergeButtons()
	{
		for ( var i = 0; i < Buttons.Length; i++ )
		{
			yield return new WaitForSeconds(0.05f);
			var button = Buttons[i];
			button.IsStayingDown = false;
			button.SetAnimation(KeypadButton.AnimationState.Emerge);
		}

		// Presses stay ignored until the last button has risen and 0.75 s more have passed: with
		// six buttons, 0.3 + 0.75 = 1.05 s.
		yield return new WaitForSeconds(0.75f);

		ButtonsEmerged = true;
	}

	protected void SetRandomState()
	{
		CurrentDisplayTermIndex = Random.Range(0, WhosOnFirstRuleSet.DisplayTerms.Count);

		Localization.SetTerm(WhosOnFirstRuleSet.DisplayTerms[CurrentDisplayTermIndex], DisplayText.gameObject);

		logger.DebugFormat("State randomized: Display: {0} (\"{1}\"), DisplayTermIndex: {2}, Phase: {3}", WhosOnFirstRuleSet.DisplayTerms[CurrentDisplayTermIndex], DisplayText.text, CurrentDisplayTermIndex, currentStage);
	}

	private void ShuffleButtonLabels()
	{
		// Each term set must hold at least as many terms as there are buttons, because the first
		// Buttons.Length shuffled terms are used.
		var termSet = WhosOnFirstRuleSet.KeypadTerms[Random.Range(0, WhosOnFirstRuleSet.KeypadTerms.Count)];
		var terms = new List<string>(termSet);
		terms.Shuffle();

		for ( var i = 0; i < Buttons.Length; i++ )
		{
			Buttons[i].SetTerm(terms[i]);
		}

		logger.DebugFormat("State randomized: Phase: {0}, Buttons: {1}", currentStage, string.Join(",", Buttons.Select(x => string.Format("{0} (\"{1}\")", x.GetTerm(), x.Text.text)).ToArray()));
	}

	protected IEnumerator SetNextState()
	{
		// The display index stays -1 and the text blank for the whole change. Labels are swapped
		// while the buttons are sunk, and the new display term appears only after they have risen.
		CurrentDisplayTermIndex = -1;
		DisplayText.text = string.Empty;

		yield return new WaitForSeconds(0.75f);
		yield return StartCoroutine(SinkButtons());
		ShuffleButtonLabels();
		yield return StartCoroutine(EmergeButtons());

		SetRandomState();

		StartCoroutine(TimeoutRoutine());
	}

	// 45 second timeout
	protected IEnumerator TimeoutRoutine()
	{
		// With RefreshAfterTimeout off this ends at once. Otherwise it starts SetNextState, which
		// restarts this timer, so the refresh repeats each stage.
		if ( RefreshAfterTimeout )
		{
			yield return new WaitForSeconds(TIMEOUT_IN_SECONDS);
			StartCoroutine(SetNextState());
		}
	}

	public bool ButtonDown(int index)
	{
		if ( !IsActive || !ButtonsEmerged )
			return false;

		// Cancels the pending timeout so it cannot reshuffle the stage after this press.
		StopAllCoroutines();

		logger.DebugFormat("Button index {0} pressed: {1} (\"{2}\")", index, Buttons[index].GetTerm(), Localization.GetLocalizedString(Buttons[index].GetTerm()));

		var hit = RuleManager.Instance.WhosOnFirstRuleSet.ButtonPushed(this, index);

		if ( hit )
		{
			++CurrentStage;
			// The third hit takes the stage from 2 to 3 and passes. Earlier hits move on to a new
			// display.
			if ( currentStage == NUM_STAGES )
			{
				CurrentDisplayTermIndex = -1;
				HandlePass();
			}
			else
			{
				StartCoroutine(SetNextState());
			}
		}
		else
		{
			HandleStrike(Assets.Scripts.Records.InteractionTypeEnum.PushButton);
			// A strike leaves the stage unchanged: the same stage restarts with new labels and a
			// new display unless the bomb has detonated.
			if ( !Bomb.HasDetonated && currentStage < NUM_STAGES )
			{
				StartCoroutine(SetNextState());
			}
		}

		return !IsSolved;
	}

	public bool ButtonUp(int index)
	{
		// Nothing
		return false;
	}

	public bool IsLocked()
	{
		return Bomb.HasDetonated;
	}
}
