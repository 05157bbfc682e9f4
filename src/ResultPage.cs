using System.Collections;
using Assets.Scripts.Input;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using DarkTonic.MasterAudio;
using UnityEngine;

/// <summary>
/// Base of the binder's result pages shown after a round. ShowResultsPage names the mission, plays
/// the page's display routine (the stamp, then typed lines) and, after the given delay, lets the
/// player retry or continue; the choice goes to the OnDismissEvent once.
/// </summary>
public abstract class ResultPage : MonoBehaviour
{
	public enum UserAction
	{
		Retry,
		Continue
	}

	public delegate void OnDismissEvent(UserAction action);

	public MissionIdentifierText MissionName;
	public GameObject Stamp;
	public float InitialDelay = 0.5f;
	public float AfterStampPause = 0.5f;

	/// <summary>
	/// The page's buttons form one column, Continue above Retry; Continue is the default.
	/// </summary>
	public Selectable ContinueButton;
	public Selectable RetryButton;

	public BombBinder BombBinder;

	protected OnDismissEvent onDismiss;
	protected Coroutine displayRoutine;
	protected Coroutine allowInteractionRoutine;
	protected bool interactionAllowed;
	protected bool dismissed;

	protected static log4net.ILog pageLogger = log4net.LogManager.GetLogger(typeof(ResultPage));

	public Selectable selectable { get; protected set; }

	public bool IsInteractionAllowed
	{
		get { return interactionAllowed; }
	}

	protected virtual void Awake()
	{
		selectable = GetComponent<Selectable>();
		if (BombBinder == null)
		{
			BombBinder = GetComponentInParent<BombBinder>();
		}

		ContinueButton.OnInteract += () => Dismiss(UserAction.Continue);
		if (RetryButton != null)
		{
			RetryButton.OnInteract += () => Dismiss(UserAction.Retry);
		}

		selectable.Children = new Selectable[] { ContinueButton, RetryButton };
		selectable.ChildRowLength = 1;
		selectable.DefaultSelectableIndex = 0;
		ContinueButton.Parent = selectable;
		if (RetryButton != null)
		{
			RetryButton.Parent = selectable;
		}
	}

	public virtual void ShowResultsPage(OnDismissEvent onDismiss, float delayBeforeInteractionAllowed)
	{
		this.onDismiss = onDismiss;
		dismissed = false;
		interactionAllowed = false;

		GameRecord record = RecordManager.Instance.GetCurrentRecord();
		Mission mission = MissionManager.Instance.GetMission(record.MissionID);
		MissionName.SetTerm(mission != null ? mission.DisplayNameTerm : record.MissionID);

		StopAllCoroutines();
		displayRoutine = null;
		Stamp.SetActive(false);

		if (gameObject.activeInHierarchy)
		{
			displayRoutine = StartCoroutine(DisplayCoroutine());
			allowInteractionRoutine = StartCoroutine(AllowInteractionRoutine(delayBeforeInteractionAllowed));
		}
		else
		{
			ImmediatelyShow();
			OnDisplayRoutineComplete();
			AllowInteraction();
		}
	}

	protected IEnumerator AllowInteractionRoutine(float delay)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		allowInteractionRoutine = null;
		AllowInteraction();
	}

	/// <summary>
	/// The buttons take presses from now on, and the page's default button is selected.
	/// </summary>
	protected void AllowInteraction()
	{
		interactionAllowed = true;
		if (BombBinder != null && BombBinder.Selectable != null)
		{
			// The binder's first child points at the page on show, as for the contents pages.
			selectable.Parent = BombBinder.Selectable;
			if (BombBinder.Selectable.Children != null && BombBinder.Selectable.Children.Length > 0)
			{
				BombBinder.Selectable.Children[0] = selectable;
			}
		}
		selectable.Init();
		KTInputManager.Instance.Select(selectable.GetDefaultChild());
	}

	/// <summary>
	/// Stamps the page after InitialDelay. Subclasses type their lines after it.
	/// </summary>
	protected virtual IEnumerator DisplayCoroutine()
	{
		yield return StampPage();

		this.displayRoutine = null;
		this.OnDisplayRoutineComplete();
	}

	/// <summary>
	/// Waits InitialDelay, stamps the page with its sound and a haptic punch, then waits AfterStampPause.
	/// </summary>
	protected IEnumerator StampPage()
	{
		yield return new WaitForSeconds(this.InitialDelay);
		this.Stamp.SetActive(true);
		MasterAudio.PlaySound3DAtTransformAndForget("Stamp", this.Stamp.transform);
		KTInputManager.Instance.AddInteractionPunch(this.Stamp.transform.position, AbstractHapticUtil.HapticType.Stamp, 1f, 0.75f, 0.3f);

		yield return new WaitForSeconds(this.AfterStampPause);
	}

	/// <summary>
	/// Shows the final state of the display routine at once.
	/// </summary>
	protected virtual void ImmediatelyShow()
	{
		this.Stamp.SetActive(true);
	}

	/// <summary>
	/// The page has finished showing; a leaderboard held back for it may now appear.
	/// </summary>
	protected void OnDisplayRoutineComplete()
	{
		if (BombBinder != null && BombBinder.LeaderboardPage != null && BombBinder.LeaderboardPage.WaitBeforeDisplaying)
		{
			BombBinder.LeaderboardPage.TryDisplayLeaderboard();
		}
	}

	/// <summary>
	/// Ignored until interaction is allowed and after the first choice. A display still running is
	/// finished at once.
	/// </summary>
	protected bool Dismiss(UserAction action)
	{
		if (!interactionAllowed || dismissed)
		{
			return false;
		}
		dismissed = true;
		pageLogger.InfoFormat("Result page dismissed: {0}", action);

		if (displayRoutine != null)
		{
			StopCoroutine(displayRoutine);
			displayRoutine = null;
			ImmediatelyShow();
			OnDisplayRoutineComplete();
		}

		MasterAudio.PlaySound3DAtTransformAndForget("menubuttonpressed", transform);
		if (onDismiss != null)
		{
			onDismiss(action);
		}
		return false;
	}
}
