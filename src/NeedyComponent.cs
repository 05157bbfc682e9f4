/*
 * Base for needy bomb modules: each owns a countdown timer child and moves through NeedyStateEnum.
 * A module waits in AwaitingActivation until either the bomb's elapsed time reaches
 * SecondsBeforeForcedActivation or other modules are passed or struck. It then runs its timer; a
 * solve or an expiry starts a cooldown of random length followed by a restart, unless resetting is
 * off. Bomb solved or detonated events stop everything and move the module to BombComplete.
 * Subclasses hook in by overriding ResetAndStart, OnTimerExpired, OnTimerWarn and TurnOff.
 */
using Assets.Scripts.Services;
using BombGame;
using DarkTonic.MasterAudio;
using System.Collections;
using UnityEngine;

public class NeedyComponent : BombComponent
{
	public float CountdownTime = 40f;
	public float ResetDelayMin = 10f;
	public float ResetDelayMax = 40f;
	protected float PanicFlashMaxSpeed = 3f;
	/// <summary>
	/// Reads straight from the timer created in Awake, so it cannot be used before Awake has run.
	/// </summary>
	public float TimeRemaining { get { return timer.TimeRemaining; } }

	/// <summary>
	/// When false, a solve or expiry ends in Terminated and the module does not restart.
	/// </summary>
	protected bool shouldReset = true;
	protected NeedyTimer timer;

	//Any more than 1.0 means the needy will always activate on the first trigger
	protected float activationChanceAfterFirstChange = 0.85f;

	public NeedyStateEnum State { get; protected set; }

	/// <summary>
	/// Set once by StartRunning; later activation triggers do nothing, and restarts after that come
	/// only from the cooldown path.
	/// </summary>
	protected bool hasStarted;
	public int SecondsBeforeForcedActivation = 90;

	public enum NeedyStateEnum
	{
		InitialSetup, AwaitingActivation, Running, Cooldown, Terminated, BombComplete
	}

	/// <summary>
	/// Guards PlayerChangedBomb so that only one delayed response to other modules runs at a time.
	/// </summary>
	protected bool changedBombResponseInProgress;
	SoundGroupVariation warningSound;

	protected int playerChangedBombEventCount;

	protected override void Awake()
	{
		base.Awake();

		ChangeState(NeedyStateEnum.InitialSetup);

		IsSolvable = false;

		// The timer is built from a prefab, parented to this module and zeroed locally so that it
		// sits on the module face. Its total and remaining time both start at CountdownTime.
		timer = UnityEngine.Object.Instantiate(Prefabs.Instance.NeedyTimerPrefab, Vector3.zero, transform.rotation);
		timer.transform.parent = transform;
		timer.transform.localPosition = Vector3.zero;
		timer.transform.localRotation = Quaternion.identity;
		timer.transform.localScale = Vector3.one;
		timer.ParentComponent = this;
		timer.TotalTime = CountdownTime;
		timer.TimeRemaining = CountdownTime;
		timer.OnTimerExpire += OnTimerExpired;
		timer.OnTimerWarn += OnTimerWarn;
		timer.OnTimerWarnOff += OnTimerWarnOff;
	}

	protected override void Start()
	{
		base.Start();

		timer.Display.On = false;
		ChangeState(NeedyStateEnum.AwaitingActivation);

		// Each bomb timer tick is checked against SecondsBeforeForcedActivation to force
		// activation.
		Bomb.GetTimer().TimerTick += OnBombTimerTick;
	}

	/// <summary>
	/// Every state write goes through this virtual so subclasses can react to transitions.
	/// </summary>
	protected virtual void ChangeState(NeedyStateEnum newState)
	{
		State = newState;
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		Events.BombComponentEvents.OnComponentStrike += ComponentStrikeEvent;
		Events.BombComponentEvents.OnComponentPass += ComponentPassEvent;
		Events.BombEvents.OnBombSolved += BombSolved;
		Events.BombEvents.OnBombDetonated += BombDetonated;
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		Events.BombComponentEvents.OnComponentStrike -= ComponentStrikeEvent;
		Events.BombComponentEvents.OnComponentPass -= ComponentPassEvent;
		Events.BombEvents.OnBombSolved -= BombSolved;
		Events.BombEvents.OnBombDetonated -= BombDetonated;
	}

	protected virtual void Update()
	{

	}

	/// <summary>
	/// Nothing happens once the bomb is solved, so a cooldown that ends after the bomb is finished
	/// cannot restart the module.
	/// </summary>
	protected virtual void ResetAndStart()
	{
		if (!Bomb.IsSolved())
		{
			timer.Reset();
			timer.StartTimer();
			MasterAudio.PlaySound3DFollowTransformAndForget("needy_activated", transform);
			ChangeState(NeedyStateEnum.Running);
		}
	}

	protected virtual void OnSolved()
	{
		// Only a running module responds; repeated solve calls during Cooldown or after TurnOff
		// are ignored.
		if (State == NeedyStateEnum.Running)
		{
			timer.StopTimer();
			StopWarningSound();
			// Coroutines cannot start on an inactive GameObject, so an inactive module goes
			// straight to Terminated.
			if (shouldReset && gameObject.activeInHierarchy)
			{
				StartCoroutine(WaitAndResetRoutine());
			}
			else
			{
				ChangeState(NeedyStateEnum.Terminated);
			}
		}
	}

	protected virtual void OnTimerExpired()
	{
		StopWarningSound();
		// After detonation the module terminates instead of scheduling a restart.
		if (shouldReset && !Bomb.HasDetonated)
		{
			StartCoroutine(WaitAndResetRoutine());
		}
		else
		{
			ChangeState(NeedyStateEnum.Terminated);
		}
	}

	protected virtual void OnTimerWarn()
	{
		// Any earlier warning is stopped first, so at most one tracked warning variation plays.
		StopWarningSound();
		var soundResult = MasterAudio.PlaySound3DAtTransform("needy_warning", transform);
		if (soundResult != null)
		{
			warningSound = soundResult.ActingVariation;
		}
		else
		{
			logger.Error("Tried to play sound effect \"needy_warning\", but PlaySound3DAtTransform returned null!");
		}
	}

	protected virtual void OnTimerWarnOff()
	{
		StopWarningSound();
	}

	protected void OnBombTimerTick(int elapsed, int remaining)
	{
		if (!hasStarted && elapsed >= SecondsBeforeForcedActivation)
		{
			logger.DebugFormat("Elapsed time >= secondsBeforeActivation ({0} >= {1}). Activating!", elapsed, SecondsBeforeForcedActivation);
			StartRunning();
		}
	}

	/// <summary>
	/// The float overload of Random.Range includes both ends, so with the defaults the restart
	/// comes 10 to 40 seconds after Cooldown begins.
	/// </summary>
	protected IEnumerator WaitAndResetRoutine()
	{
		ChangeState(NeedyStateEnum.Cooldown);
		yield return new WaitForSeconds(UnityEngine.Random.Range(ResetDelayMin, ResetDelayMax));
		ResetAndStart();
	}

	protected IEnumerator PlayerChangedBomb(float secondsDelay)
	{
		logger.Debug("PlayerChangedBomb");

		// The state is checked only on entry. After the delay the module may already be running,
		// but StartRunning's hasStarted guard stops a second start.
		if (!changedBombResponseInProgress &&
		    State == NeedyStateEnum.AwaitingActivation)
		{
			changedBombResponseInProgress = true;

			yield return new WaitForSeconds(secondsDelay);

			// The count goes up only after the delay. The first counted event activates when
			// Random.value is at most 0.85; any later event always activates.
			playerChangedBombEventCount++;

			if (playerChangedBombEventCount <= 1)
			{
				var random = UnityEngine.Random.value;
				if (random <= activationChanceAfterFirstChange)
				{
					logger.DebugFormat("Random.value {0} <= {1}. Activating!", random, activationChanceAfterFirstChange);
					StartRunning();
				}
				else
				{
					logger.DebugFormat("Random.value {0} > {1}. Not activating.", random, activationChanceAfterFirstChange);
				}
			}
			else
			{
				logger.DebugFormat("Second PlayerChangedBomb event. Activating!");
				StartRunning();
			}

			changedBombResponseInProgress = false;
		}
	}

	private void StartRunning()
	{
		if (!hasStarted)
		{
			hasStarted = true;
			ResetAndStart();
		}
	}

	protected void ComponentStrikeEvent(BombComponent component, bool finalStrike)
	{
		// Reacts only to other modules, and not to the final strike or final pass. A strike waits
		// 0.75 s before the response, a pass 0.25 s.
		if (component != this &&
			!finalStrike &&
			State == NeedyStateEnum.AwaitingActivation)
		{
			StartCoroutine(PlayerChangedBomb(0.75f));
		}
	}

	protected void ComponentPassEvent(BombComponent component, bool finalPass)
	{
		if (component != this &&
			!finalPass &&
			State == NeedyStateEnum.AwaitingActivation)
		{
			StartCoroutine(PlayerChangedBomb(0.25f));
		}
	}

	protected void BombSolved()
	{
		TurnOff(solved:true);
	}

	protected void BombDetonated()
	{
		TurnOff(solved: false);
	}

	public virtual void TurnOff(bool solved)
	{
		// This also cancels a pending WaitAndResetRoutine, so no restart follows the end of the
		// bomb.
		StopAllCoroutines();

		timer.StopTimer();
		StopWarningSound();
		ChangeState(NeedyStateEnum.BombComplete);
	}

	void StopWarningSound()
	{
		if (warningSound)
		{
			warningSound.Stop();
			warningSound = null;
		}
	}
}
