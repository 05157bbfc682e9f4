using BombGame;
using UnityEngine;

/// <summary>
/// A needy module's countdown. It warns when WarnTime seconds are left (and takes the warning back
/// if time is added again), and reports expiry when it reaches zero.
/// </summary>
public class NeedyTimer : MonoBehaviour
{
	public SevenSegDisplay Display;

	public NeedyComponent ParentComponent;

	public float TotalTime = 40f;

	public float WarnTime = 5f;

	public event VoidDelegate OnTimerExpire;
	public event VoidDelegate OnTimerWarn;
	public event VoidDelegate OnTimerWarnOff;

	[SerializeField]
	private float timeRemaining;

	protected bool isRunning;

	protected bool isWarning;

	/// <summary>
	/// The display shows the remaining time rounded up to whole seconds.
	/// </summary>
	public float TimeRemaining
	{
		get
		{
			return timeRemaining;
		}
		set
		{
			timeRemaining = value;
			Display.DisplayValue = Mathf.CeilToInt(timeRemaining);
		}
	}

	public bool IsRunning
	{
		get { return isRunning; }
	}

	public void Reset()
	{
		isWarning = false;
		TimeRemaining = TotalTime;
	}

	public void StartTimer()
	{
		isRunning = true;
		Display.On = true;
	}

	public void StopTimer()
	{
		isRunning = false;
		isWarning = false;
		Display.On = false;
	}

	protected void Update()
	{
		if (!isRunning)
		{
			return;
		}
		TimeRemaining = Mathf.Max(TimeRemaining - Time.deltaTime, 0f);
		if (TimeRemaining <= 0f)
		{
			StopTimer();
			if (OnTimerExpire != null)
			{
				OnTimerExpire();
			}
		}
		else if (!isWarning && TimeRemaining <= WarnTime)
		{
			isWarning = true;
			if (OnTimerWarn != null)
			{
				OnTimerWarn();
			}
		}
		else if (isWarning && TimeRemaining > WarnTime)
		{
			isWarning = false;
			if (OnTimerWarnOff != null)
			{
				OnTimerWarnOff();
			}
		}
	}
}
