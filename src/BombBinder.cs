/*
 * Drives a pick-up binder that shows one page at a time: the mission table of contents, a mission
 * or tutorial detail, or one of several result pages. Picking it up either resets to the table of
 * contents or reopens the last page shown, then opens the cover, and letting it go closes the
 * cover. Each Show method first calls ShowPage, which activates only the requested page and
 * decides whether the back page is visible. It then configures that page and clears or requests
 * the shared leaderboard page. ShowPage records the last non-null page so a later pickup can
 * return to it.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using Assets.Scripts;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Menu;
using Assets.Scripts.Services;

public class BombBinder : MonoBehaviour 
{
	public Selectable Selectable { get; protected set; }

	public MissionTableOfContentsPageManager MissionTableOfContentsPageManager;
	public MissionDetailPage MissionDetailPage;
	public TutorialDetailPage TutorialDetailPage;
	public ResultDefusedPage ResultDefusedPage;
	public ResultExplodedPage ResultExplodedPage;
	public ResultFreeplayDefusedPage ResultFreeplayDefusedPage;
	public ResultFreeplayExplodedPage ResultFreeplayExplodedPage;
	public GameObject BackPage;
	public LeaderboardPage LeaderboardPage;
	public ResultTournamentPage ResultTournamentPage;
	public CrosshairOccluder FrontCoverOccluder;

	protected FloatingHoldable floatingHoldable;
	protected Animator animator;
	protected bool isOpen;
	/// <summary>
	/// Set by DetailPage.OnExit; once true, ShowInitialPage stops forcing the first-time mission
	/// detail open.
	/// </summary>
	public bool HasShownMissionDetailOnce;

	/// <summary>
	/// Delay passed to the defused result pages when they show; the exploded and tournament result
	/// pages pass zero instead.
	/// </summary>
	protected float openTime = 1f;
	/// <summary>
	/// Only ShowPage sets this, and only to a non-null page. Until some page has been shown it is
	/// null, and ShowPage(null) hides every page.
	/// </summary>
	protected GameObject lastPageShown;

	/// <summary>
	/// Needs a Selectable, a FloatingHoldable and an Animator on the same object: interacting picks
	/// the binder up, and letting go closes the cover.
	/// </summary>
	public virtual void Awake()
	{
		Selectable = this.GetComponent<Selectable>();
		Selectable.OnInteract += PickUp;
		floatingHoldable = GetComponent<FloatingHoldable>();
		floatingHoldable.OnLetGo += CloseCover;
		animator = GetComponent<Animator>();
		isOpen = false;
	}

	public void ShowInitialPage(bool select)
	{
		// Does nothing while the binder object is inactive, leaving the page state as it was.
		if (gameObject.activeSelf)
		{
			ShowPage(MissionTableOfContentsPageManager.gameObject);
			MissionTableOfContentsPageManager.ShowLastViewedPage(select);
			// Until the player has left a mission detail once, the demo setting forces the
			// "firsttime" mission detail open on top of the contents, with its contents entry as
			// the parent selectable.
			if (DemoManager.Instance.Settings.ShowFirstTimeMissionOnInitialBombBinderPickup && !HasShownMissionDetailOnce)
			{
				ShowMissionDetail("firsttime", MissionTableOfContentsPageManager.GetMissionEntry("firsttime").Selectable);
			}
			LeaderboardPage.ClearLeaderboardDisplay(true, true);
		}
	}

	public void ShowMissionDetail(string missionID, Selectable parent)
	{
		ShowPage(MissionDetailPage.gameObject);
		MasterAudio.PlaySound3DAtTransformAndForget("pageturnbinder", this.transform);
		// The current table of contents index and page are passed along with the mission and the
		// parent selectable.
		MissionDetailPage.SetMission(MissionManager.Instance.GetMission(missionID), parent, MissionTableOfContentsPageManager.GetCurrentToCIndex(), MissionTableOfContentsPageManager.GetCurrentPage());
		LeaderboardPage.ClearLeaderboardDisplay(true, true);
		// The leaderboard must know its host page before Populate so it can merge its rows and
		// button into that page's selectables; with no waiting, rows appear as soon as they
		// arrive.
		LeaderboardPage.PageForAdditionalSelectable = MissionDetailPage;
		LeaderboardPage.WaitBeforeDisplaying = false;
		LeaderboardPage.Populate(missionID, AbstractServices.Instance.LeaderboardsShowFriends, false);
	}

	public void ShowTutorialDetail(string missionID, Selectable parent)
	{
		ShowPage(TutorialDetailPage.gameObject);
		MasterAudio.PlaySound3DAtTransformAndForget("pageturnbinder", this.transform);
		TutorialDetailPage.SetMission(MissionManager.Instance.GetMission(missionID), parent, MissionTableOfContentsPageManager.GetCurrentToCIndex(), MissionTableOfContentsPageManager.GetCurrentPage());
		LeaderboardPage.ClearLeaderboardDisplay(true, true);
	}

	public void ShowResultDefused(ResultPage.OnDismissEvent onDismiss)
	{
		ShowPage(ResultDefusedPage.gameObject);
		ResultDefusedPage.ShowResultsPage(onDismiss, openTime);
		LeaderboardPage.ClearLeaderboardDisplay(true, true);
		LeaderboardPage.PageForAdditionalSelectable = ResultDefusedPage;
		// Rows are held until TryDisplayLeaderboard is called, and the request is built from the
		// current game record.
		LeaderboardPage.WaitBeforeDisplaying = true;
		LeaderboardPage.PopulateWithCurrentRecord(AbstractServices.Instance.LeaderboardsShowFriends);
	}

	public void ShowResultExploded(ResultPage.OnDismissEvent onDismiss)
	{
		ShowPage(ResultExplodedPage.gameObject);
		ResultExplodedPage.ShowResultsPage(onDismiss, 0f);
		LeaderboardPage.ClearLeaderboardDisplay(true, true);
		LeaderboardPage.PageForAdditionalSelectable = ResultExplodedPage;
		LeaderboardPage.WaitBeforeDisplaying = true;
		LeaderboardPage.PopulateWithCurrentRecord(AbstractServices.Instance.LeaderboardsShowFriends);
	}

	public void ShowResultFreeplayDefused(ResultPage.OnDismissEvent onDismiss)
	{
		ShowPage(ResultFreeplayDefusedPage.gameObject);
		ResultFreeplayDefusedPage.ShowResultsPage(onDismiss, openTime);
		// Freeplay results never request a leaderboard; it is only cleared and hidden.
		LeaderboardPage.ClearLeaderboardDisplay(true, true);
	}

	public void ShowResultFreeplayExploded(ResultPage.OnDismissEvent onDismiss)
	{
		ShowPage(ResultFreeplayExplodedPage.gameObject);
		ResultFreeplayExplodedPage.ShowResultsPage(onDismiss, 0f);
		LeaderboardPage.ClearLeaderboardDisplay(true, true);
	}

	public void ShowResultTournamentPage(ResultPage.OnDismissEvent onDismiss)
	{
		ShowPage(ResultTournamentPage.gameObject);
		// The leaderboard is left as it was here, unlike on the other result pages.
		ResultTournamentPage.ShowResultsPage(onDismiss, 0f);
	}

	/// <summary>
	/// Outside motion control mode every pickup returns to the table of contents and selects it; in
	/// motion control mode the last page shown comes back.
	/// </summary>
	protected bool PickUp()
	{
		if (ShouldResetContentsOnClose())
		{
			ShowInitialPage(true);
		}
		else
		{
			ShowPage(lastPageShown);
		}
		OpenCover();
		return true;
	}

	protected bool ShouldResetContentsOnClose()
	{
		return !KTInputManager.Instance.IsMotionControlMode();
	}

	public void OpenCover()
	{
		// Guarded by isOpen so repeated calls don't set the animator or occluder again.
		if (!isOpen)
		{
			isOpen = true;
			animator.SetBool("IsOpen", isOpen);
			FrontCoverOccluder.gameObject.SetActive(true);
		}
	}

	public void CloseCover()
	{
		if (isOpen)
		{
			isOpen = false;
			// The animator parameter is only set while its object is active in the hierarchy; the
			// open flag and the occluder change either way.
			if (animator.gameObject.activeInHierarchy)
			{
				animator.SetBool("IsOpen", isOpen);
			}
			FrontCoverOccluder.gameObject.SetActive(false);
		}
	}

	protected void ShowPage(GameObject page)
	{
		// Each page is activated only if it is the one requested, so passing null or any other
		// object hides all eight pages.
		MissionTableOfContentsPageManager.gameObject.SetActive(MissionTableOfContentsPageManager.gameObject == page);
		MissionDetailPage.gameObject.SetActive(MissionDetailPage.gameObject == page);
		TutorialDetailPage.gameObject.SetActive(TutorialDetailPage.gameObject == page);
		ResultDefusedPage.gameObject.SetActive(ResultDefusedPage.gameObject == page);
		ResultExplodedPage.gameObject.SetActive(ResultExplodedPage.gameObject == page);
		ResultFreeplayDefusedPage.gameObject.SetActive(ResultFreeplayDefusedPage.gameObject == page);
		ResultFreeplayExplodedPage.gameObject.SetActive(ResultFreeplayExplodedPage.gameObject == page);
		ResultTournamentPage.gameObject.SetActive(ResultTournamentPage.gameObject == page);

		if (MissionTableOfContentsPageManager.gameObject == page)
		{
			BackPage.SetActive(true);
		}
		else if (MissionDetailPage.gameObject == page || TutorialDetailPage.gameObject == page)
		{
			BackPage.SetActive(true);
		}
		else if (ResultDefusedPage.gameObject == page || ResultExplodedPage.gameObject == page ||
				ResultFreeplayDefusedPage.gameObject == page || ResultFreeplayExplodedPage.gameObject == page)
		{
			// On the four defused and exploded result pages (not the tournament page), the back
			// page shows only if leaderboards are available and the player has enabled them.
			BackPage.SetActive(AbstractServices.Instance.LeaderboardsAvailable() && Assets.Scripts.Settings.PlayerSettingsManager.Instance.PlayerSettings.ShowLeaderBoards);
		}
		else
		{
			BackPage.SetActive(false);
		}

		if (page != null)
		{
			lastPageShown = page;
		}
	}

	protected void HideContents()
	{
		// Hides every page, but only while the cover is closed.
		if (!isOpen)
		{
			ShowPage(null);
		}
	}
}
