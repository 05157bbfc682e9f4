/*
 * Knob needy module: each activation spins the backing to a random direction and lights a random
 * LED pattern from the rule set. When the timer expires, the knob's current direction is checked
 * against the rule set's solution for this module, giving a pass or a strike. The LEDs blink once
 * the display reaches PanicSecondsRemaining and go dark between rounds.
 */
using Assets.Scripts.Rules;
using BombGame;
using System;
using System.Collections.Generic;
using UnityEngine;

public class NeedyKnobComponent : NeedyComponent
{
	public Rotater RotationBacking;
	public PointingKnob PointingKnob;
	public bool[] LEDConfiguration { get; protected set; }
	public NeedyKnobLED[] LEDs;
	public int PanicSecondsRemaining = 5;

	protected enum LEDState
	{
		Normal, Panic, Strike
	}

	protected override void Awake()
	{
		base.Awake();

		ComponentType = Assets.Scripts.Missions.ComponentTypeEnum.NeedyKnob;
	}

	protected override void Start()
	{
		// Cleared before base.Start so that no pattern exists until the first activation.
		LEDConfiguration = null;
		base.Start();
	}

	protected override void Update()
	{
		base.Update();

		// Checked every frame while the display shows that value; repeat StartPanic calls have no
		// effect once the LEDs are blinking.
		if (timer.Display.DisplayValue == PanicSecondsRemaining)
		{
			MatchLEDsToConfig(LEDState.Panic);
		}
	}

	protected override void OnTimerExpired()
	{
		// Make sure we're in the right orientation
		if (PointingKnob.CurrentRotation ==
			RuleManager.Instance.NeedyKnobRuleSet.GetSolution(this))
		{
			LEDConfiguration = null;
			HandlePass();

			// With the configuration already null this turns every LED off, whatever state is
			// passed.
			MatchLEDsToConfig(LEDState.Normal);
		}
		else
		{
			LEDConfiguration = null;
			HandleStrike(Assets.Scripts.Records.InteractionTypeEnum.Needy);

			MatchLEDsToConfig(LEDState.Normal);
		}
		base.OnTimerExpired();
	}

	public override void TurnOff(bool solved)
	{
		base.TurnOff(solved);
		StopAllCoroutines();

		LEDConfiguration = null;
		MatchLEDsToConfig(LEDState.Normal);
	}

	[ContextMenu("Start")]
	protected override void ResetAndStart()
	{
		base.ResetAndStart();
		// base.ResetAndStart does nothing on a solved bomb; this repeats that check so no new
		// pattern is shown either.
		if (!Bomb.IsSolved())
		{
			Randomize();
		}
	}

	protected void Randomize()
	{
		// Start a random rotation
		Array values = Enum.GetValues(typeof(Direction));
		// The integer Random.Range excludes the top, so every Direction value can be chosen.
		RotationBacking.TargetRotation =
			(Direction)values.GetValue(
				UnityEngine.Random.Range(0, values.Length));

		// Pick a random LED configuration
		List<bool[]> LEDConfigs =
			RuleManager.Instance.NeedyKnobRuleSet.LEDConfigurations;
		LEDConfiguration =
			LEDConfigs[UnityEngine.Random.Range(0, LEDConfigs.Count)];

		// A restart that happens with few seconds left on the display goes straight to blinking.
		if (timer.Display.DisplayValue <= PanicSecondsRemaining)
		{
			MatchLEDsToConfig(LEDState.Panic);
		}
		else
		{
			MatchLEDsToConfig(LEDState.Normal);
		}
	}

	protected void MatchLEDsToConfig(LEDState ledState)
	{
		if (LEDConfiguration == null)
		{
			foreach (var led in LEDs)
			{
				led.SetInactive();
			}
		}
		else
		{
			// Iterates over the pattern rather than LEDs, so the pattern must not be longer than
			// the LED array. A true entry follows ledState and a false entry stays dark.
			for (int i = 0; i < LEDConfiguration.Length; i++)
			{
				if (LEDConfiguration[i])
				{
					switch (ledState)
					{
						case LEDState.Panic:
							LEDs[i].StartPanic();
							break;
						case LEDState.Strike:
							LEDs[i].StopPanic();
							LEDs[i].SetStrike();
							break;
						case LEDState.Normal:
						default:
							LEDs[i].StopPanic();
							LEDs[i].SetPass();
							break;
					}
				}
				else
				{
					LEDs[i].SetInactive();
				}
			}
		}
	}
}
