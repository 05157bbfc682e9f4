/*
 * Capacitor needy module: the timer counts toward a strike, and holding the discharge switch
 * pushes remaining time back up. Each frame Update maps remaining time onto the death bar, the
 * discharge light and a rising tone. Start turns resetting off, so once the timer expires the
 * module strikes, explodes the capacitor and terminates for good.
 */
using BombGame;
using UnityEngine;

using DarkTonic.MasterAudio;

public class NeedyDischargeComponent : NeedyComponent
{
	protected DeathBar deathBarCountdown;
	public DeathBarParent DeathBarParent;

	public SpringedSwitch DischargeButton;
	bool buttonHeld = false;

	public float DischargeSpeed = 5f;
	public LightBulb DischargeLight;

	public Capacitor Capacitor;

	public ToneGenerator ToneGenerator;
	public float MaxTone;
	public float MinTone;
	public float ToneStartTime;

	protected override void Awake()
	{
		base.Awake();

		ComponentType = Assets.Scripts.Missions.ComponentTypeEnum.NeedyCapacitor;
	}

	protected override void Start()
	{
		base.Start();

		// This runs after base.Start; with it false, the base OnTimerExpired moves to Terminated
		// and never schedules a restart.
		shouldReset = false;

		// deathbar stuff for capacitor
		deathBarCountdown = DeathBarParent.DeathBar;
		deathBarCountdown.Value = 0f;

		DischargeLight.Brightness = 0;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		DischargeButton.OnPush += OnPush;
		DischargeButton.OnRelease += OnRelease;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		DischargeButton.OnPush -= OnPush;
		DischargeButton.OnRelease -= OnRelease;
	}

	protected override void Update()
	{
		base.Update();

		// Once the capacitor has exploded, the bar, the light and the tone are no longer updated.
		if (!Capacitor.Intact())
		{
			return;
		}

		// While the switch is held each frame adds deltaTime * DischargeSpeed / TotalTime. With
		// speed 5 and a total of 40, one second of holding adds 0.125 s.
		if (buttonHeld && this.timer.TimeRemaining <= this.timer.TotalTime)
		{
			timer.TimeRemaining = timer.TimeRemaining +=
				(Time.deltaTime) * DischargeSpeed / timer.TotalTime;

			UpdateDeathBar();

			// The light tracks the bar fill, so it glows brighter the closer the timer is to
			// expiry while the switch is held.
			DischargeLight.Brightness = deathBarCountdown.Value;
			if (deathBarCountdown.Value < 0f)
			{
				deathBarCountdown.Value = 0f;
			}
		}
		else
		{
			DischargeLight.Brightness = 0;
			UpdateDeathBar();
		}

		if (timer.TimeRemaining < timer.TotalTime)
		{
			float TimeElapsed = timer.TotalTime - timer.TimeRemaining;
			// Tone progress stays 0 until ToneStartTime seconds have elapsed, then rises linearly
			// to 1 at expiry. With total 40, start 20 and elapsed 30 it is 0.5: the frequency sits
			// midway between MinTone and MaxTone at volume 0.125.
			float toneLerp = Mathf.Clamp((TimeElapsed - ToneStartTime) / (timer.TotalTime - ToneStartTime), 0, 1);
			float newTone = toneLerp * (MaxTone - MinTone) + MinTone;
			ToneGenerator.SetVolume(toneLerp / 4);
			ToneGenerator.PlayFrequency(newTone);
		}
	}


	void UpdateDeathBar()
	{
		// Fill is the fraction of time used: 30 s remaining of 40 gives 0.25.
		deathBarCountdown.Value = 1f - this.timer.TimeRemaining / this.timer.TotalTime;
	}


	protected override void OnTimerExpired()
	{
		// The strike and the explosion come before the base call, which terminates this module
		// because shouldReset is false.
		HandleStrike(Assets.Scripts.Records.InteractionTypeEnum.Needy);
		Capacitor.Explode();
		ToneGenerator.StopTune();

		base.OnTimerExpired();
	}

	/// <summary>
	/// Empty on purpose, so the base needy warning sound never plays for this module.
	/// </summary>
	protected override void OnTimerWarn()
	{
	}

	[ContextMenu("Start")]
	protected override void ResetAndStart()
	{
		base.ResetAndStart();
		DischargeLight.Brightness = 0;
		UpdateDeathBar();
	}

	public void OnPush()
	{
		buttonHeld = true;
	}

	public void OnRelease()
	{
		buttonHeld = false;
	}
}
