using Assets.Scripts.Missions;
using TMPro;
using UnityEngine;

/// <summary>
/// The bomb's countdown. Each strike makes it run a quarter faster; at zero the bomb explodes.
/// </summary>
public class TimerComponent : BombComponent
{
	public delegate void TimerTickEvent(int elapsed, int remaining);

	/// <summary>
	/// Raised once for every whole second of bomb time that passes, with whole seconds elapsed and
	/// remaining.
	/// </summary>
	public event TimerTickEvent TimerTick;

	public TextMeshPro text;

	public Renderer LightGlow;

	public StrikeIndicator StrikeIndicator;

	/// <summary>
	/// How much faster the timer runs for each strike.
	/// </summary>
	public float RateIncreasePerStrike = 0.25f;

	[SerializeField]
	private float timeRemaining;

	public float TimeRemaining
	{
		get
		{
			return timeRemaining;
		}
		set
		{
			timeRemaining = value;
			UpdateDisplay();
		}
	}

	public float TimeElapsed { get; protected set; }

	public bool IsUpdating { get; protected set; }

	protected override void Awake()
	{
		base.Awake();
		ComponentType = ComponentTypeEnum.Timer;
		IsSolvable = false;
	}

	protected override void Start()
	{
		base.Start();
		UpdateDisplay();
	}

	public void StartTimer()
	{
		IsUpdating = true;
	}

	public void StopTimer()
	{
		IsUpdating = false;
	}

	public float GetRate()
	{
		return 1f + RateIncreasePerStrike * (Bomb != null ? Bomb.NumStrikes : 0);
	}

	protected void Update()
	{
		if (!IsUpdating)
		{
			return;
		}
		float delta = Time.deltaTime * GetRate();
		int lastElapsedSecond = (int)TimeElapsed;
		TimeElapsed += delta;
		TimeRemaining = Mathf.Max(TimeRemaining - delta, 0f);
		if ((int)TimeElapsed != lastElapsedSecond && TimerTick != null)
		{
			TimerTick((int)TimeElapsed, (int)TimeRemaining);
		}
		if (TimeRemaining <= 0f)
		{
			StopTimer();
			if (Bomb != null)
			{
				Bomb.OnTimerExpired();
			}
		}
	}

	/// <summary>
	/// "MM:SS" from a minute up; under a minute "SS.hh" when showing hundredths, else "00:SS".
	/// </summary>
	public string GetFormattedTime(float time, bool showHundredths)
	{
		if (time < 60f && showHundredths)
		{
			int hundredths = (int)(time * 100f);
			return string.Format("{0:00}.{1:00}", hundredths / 100, hundredths % 100);
		}
		int seconds = Mathf.FloorToInt(time);
		return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
	}

	/// <summary>
	/// The indicator shows one light for each strike the bomb can take before the last one.
	/// </summary>
	public void ShowStrikes(int numStrikes, int numStrikesToLose)
	{
		if (StrikeIndicator != null)
		{
			StrikeIndicator.NumIndicators = numStrikesToLose - 1;
			StrikeIndicator.StrikeCount = numStrikes;
		}
	}

	protected void UpdateDisplay()
	{
		if (text != null)
		{
			text.text = GetFormattedTime(timeRemaining, true);
		}
	}
}
