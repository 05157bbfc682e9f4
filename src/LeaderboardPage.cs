/*
 * Requests a mission's leaderboard, fills rows from DisplayEntries, and merges its row and
 * toggle-button selectables into the grid of whichever page hosts it. Populate and
 * PopulateWithCurrentRecord drop any pending request, then send a new one through the service
 * mediator. The received and error callbacks each clear the request before showing rows or an
 * error. With WaitBeforeDisplaying set, received rows are kept until TryDisplayLeaderboard.
 * AddSelectables saves the host's original children on first use and RemoveSelectables restores
 * them, so the two must pair up.
 */
using UnityEngine;
using Assets.Scripts.Records;
using Assets.Scripts.Missions;
using Assets.Scripts.Services;
using Assets.Scripts.Leaderboards;
using Assets.Scripts.BombBinder;
using System;
using System.Collections.Generic;
using Assets.Scripts.Settings;
using Assets.Scripts.Menu.Animations;
using log4net;

public class LeaderboardPage : MonoBehaviour
{
	public TMPro.TextMeshPro Subtitle;
	public GameObject ListObjects;
	public GameObject ErrorObjects;
	public TMPro.TextMeshPro ErrorText;
	public Selectable Button;
	public TMPro.TextMeshPro ButtonLabel;
	public BombBinderLeaderboardEntry[] DisplayEntries;
	public GameObject AnimationRoot;

	/// <summary>
	/// Host page whose parent selectable receives the leaderboard column; BombBinder sets it before
	/// populating. AddSelectables and RemoveSelectables do nothing while it is null.
	/// </summary>
	[HideInInspector]
	public IAdditionalPageSelectable PageForAdditionalSelectable;
	
	/// <summary>
	/// Rows held back while WaitBeforeDisplaying is true; every request cleanup resets them.
	/// </summary>
	protected List<LeaderboardEntry> lastEntries;
	protected int lastTotalNumberOnServer;
	protected bool friendsOnly;
	protected string lastMissionID;
	protected LeaderboardListRequest currentRequest;
	
	/// <summary>
	/// Snapshot of the host grid, taken the first time selectables are added, so the rebuilt grid
	/// is always computed from the original and can be restored later.
	/// </summary>
	protected bool selectablesAdded;
	protected int initialSelectableCount;
	protected int initialDefaultSelIndex;
	protected int initialRowLength;
	protected Selectable[] initialChildren;
	
	/// <summary>
	/// Row count of the rebuilt host grid, which has (host selectable count + 1) × 10 cells.
	/// </summary>
	protected readonly int selectableRows = 10;
	
	/// <summary>
	/// Kept in the shared services setting rather than locally; setting it also refreshes the
	/// subtitle.
	/// </summary>
	protected bool FriendsOnly
	{
		get
		{
			return AbstractServices.Instance.LeaderboardsShowFriends;
		}
		set
		{
			AbstractServices.Instance.LeaderboardsShowFriends = value;
			UpdateTypeDisplay();
		}
	}
	
	public bool WaitBeforeDisplaying { get; set; }

	void Awake()
	{
		// Starts hidden; no request exists yet, so the request cleanup is skipped.
		ClearLeaderboardDisplay(false, true);
	}
	
	public void Populate(string missionID, bool friends, bool userInteraction = false)
	{
		// Detaches the previous request first so a late reply for an older request does not reach
		// this page.
		CleanupOldLeaderboardRequest();
		FriendsOnly = friends;
		lastMissionID = missionID;
		currentRequest = new LeaderboardListRequest(this, missionID, friends, userInteraction);
		currentRequest.OnLeaderboardError += Request_OnLeaderboardError;
		currentRequest.OnRecievedLeaderboard += Request_OnRecievedLeaderboard;
		AbstractServices.Instance.LeaderboardMediator.MakeRequest(currentRequest);
	}
	
	public void PopulateWithCurrentRecord(bool friends)
	{
		CleanupOldLeaderboardRequest();
		FriendsOnly = friends;
		GameRecord currRecord = RecordManager.Instance.GetCurrentRecord();
		if (currRecord != null)
		{
			lastMissionID = currRecord.MissionID;
			Mission curMission = MissionManager.Instance.GetMission(currRecord.MissionID);
			// Only a defused game sends the record's score with the request; other results fall
			// back to a plain Populate.
			if (currRecord.Result == GameResultEnum.Defused)
			{
				currentRequest = new LeaderboardListRequest(this, curMission.ID, friends, currRecord.LeaderboardScore, false);
				currentRequest.OnLeaderboardError += Request_OnLeaderboardError;
				currentRequest.OnRecievedLeaderboard += Request_OnRecievedLeaderboard;
				AbstractServices.Instance.LeaderboardMediator.MakeRequest(currentRequest);
			}
			else
			{
				Populate(curMission.ID, friends);
			}
		}
		else
		{
			// Without a record nothing is requested, and the old request has already been dropped.
			logger.Error("Trying to populate leaderboard with current record, but there is no current record.");
		}
	}
	
	public void ClearLeaderboardDisplay(bool cleanupExistingRequests, bool hideEntireView)
	{
		// All rows are hidden in every case. With hideEntireView the page also finishes its
		// animations, deactivates and gives the host its original selectables back.
		if (cleanupExistingRequests)
		{
			CleanupOldLeaderboardRequest();
		}
		
		for (int i = 0; i < DisplayEntries.Length; i++)
		{
			DisplayEntries[i].Hide();
		}
		if (hideEntireView)
		{
			MenuAnimationHelper.CancelAndCompleteAnimations(AnimationRoot);
			gameObject.SetActive(false);
			RemoveSelectables();
		}
	}
	
	protected void CleanupOldLeaderboardRequest()
	{
		if (currentRequest != null)
		{
			// Tells the mediator to ignore every response meant for this page, then detaches the
			// handlers.
			AbstractServices.Instance.LeaderboardMediator.IgnoreAllResponses(this);
			currentRequest.OnLeaderboardError -= Request_OnLeaderboardError;
			currentRequest.OnRecievedLeaderboard -= Request_OnRecievedLeaderboard;
			currentRequest = null;
		}
		// Also discards any held rows, so a new Populate or a newly received reply drops rows
		// still waiting for TryDisplayLeaderboard.
		lastEntries = null;
		lastTotalNumberOnServer = 0;
	}
	
	private void Request_OnRecievedLeaderboard(List<LeaderboardEntry> entries, int totalNumberOnServer)
	{
		// The request is finished, so its handlers are removed before the rows are shown or
		// stored.
		CleanupOldLeaderboardRequest();
		DisplayLeaderboard(entries, totalNumberOnServer);
	}
	
	private void Request_OnLeaderboardError(string locTerm)
	{
		CleanupOldLeaderboardRequest();
		// The error and retry button only show while the page is active; AddSelectables(true)
		// makes the button selectable as a retry.
		if (gameObject.activeSelf)
		{
			ListObjects.SetActive(false);
			ErrorObjects.SetActive(true);
			Localization.SetTerm(locTerm, ErrorText.gameObject);
			AddSelectables(true);
			UpdateButtonText(true);
		}
		else
		{
			// If we're not active, just ignore the error, since the result is not being displayed
		}
	}
	
	protected void DisplayLeaderboard(List<LeaderboardEntry> entries, int totalNumberOnServer)
	{
		// An empty list or a disabled leaderboard setting hides the rows but leaves the page in
		// its current active state.
		if (entries.Count > 0 && PlayerSettingsManager.Instance.PlayerSettings.ShowLeaderBoards)
		{
			if (WaitBeforeDisplaying)
			{
				// Just store the entries
				lastEntries = entries;
				lastTotalNumberOnServer = totalNumberOnServer;
			}
			else
			{
				bool animateIn = false;
				if (!gameObject.activeSelf)
				{
					gameObject.SetActive(true);
					// The button stays hidden until AddSelectables decides whether it is
					// supported.
					Button.gameObject.SetActive(false);
					animateIn = true;	// Only animate in when the leaderboard was originally inactive
				}
				
				// Rows become selectable only if the service supports selecting names; otherwise
				// only the button is added to the host grid.
				AddSelectables(false, AbstractServices.Instance.SupportsLeaderboardNameSelection() ? entries : null);
				UpdateButtonText(false);
				ListObjects.gameObject.SetActive(true);
				ErrorObjects.SetActive(false);
				// Display all leaderboard objects that are occupied with an entry
				for (int i = 0; i < entries.Count; i++)
				{
					LeaderboardEntry curEntry = entries[i];
					// Calculate the rank value
					int rankValue = curEntry.Rank;
					if (AbstractServices.Instance.UsePercentageRanks())
					{
						// Example: rank 3 of 200 gives ceil(1.5) = 2 percent. The result is
						// clamped to 1 to 100, and rank 1 always shows 1.
						int placement = Mathf.CeilToInt((float)curEntry.Rank / (float)totalNumberOnServer * 100f);
						if (placement < 1)
							placement = 1;
						else if (placement > 100)
							placement = 100;
						if (curEntry.Rank == 1)
							placement = 1;
						rankValue = placement;
					}
					
					// Shorten the name if it's too long
					string DisplayedName;
					if (curEntry.Name.Length > LeaderboardCommon.MAX_NAME_LENGTH)
					{
						// Cuts to three below the maximum, so the name plus the ellipsis is
						// exactly the maximum length.
						DisplayedName = curEntry.Name.Substring(0, LeaderboardCommon.MAX_NAME_LENGTH - 3);
						DisplayedName += "...";
					}
					else
					{
						DisplayedName = curEntry.Name;
					}
					
					// Time formatting
					string timeLabel;
					// The score is read as milliseconds. Example: 125432 gives 2 minutes, 5
					// seconds and 432 / 10 = 43.2, rounded to 43, so "2:05.43"; 995 ms or more
					// would round to 100 and is capped at 99.
					TimeSpan ts = new TimeSpan(0, 0, 0, 0, curEntry.Score);
					int milisecondValue = Mathf.RoundToInt(ts.Milliseconds / 10f);
					if (milisecondValue > 99)
					{
						milisecondValue = 99;
					}
					timeLabel = string.Format("{0}:{1:00}.{2:00}", (int)ts.TotalMinutes, ts.Seconds, milisecondValue);
					
					// Rows are filled by index, so entries must not outnumber DisplayEntries.
					DisplayEntries[i].SetData(rankValue, DisplayedName, timeLabel, curEntry.IsMe);
					
					DisplayEntries[i].gameObject.SetActive(true);
				}
				// Turn off all other Display Objects
				for (int i = entries.Count; i < DisplayEntries.Length; i++)
				{
					DisplayEntries[i].gameObject.SetActive(false);
				}
				
				if (animateIn)
				{
					// Animates only when this call made the page visible, so refreshing an already
					// shown list does not replay the intro.
					MenuAnimationHelper.CancelAndAnimateIn(AnimationRoot, null);
				}
			}
		}
		else
		{
			logger.Info("Empty leaderboard returned. Not showing leaderboard.");
			ClearLeaderboardDisplay(false, false);
		}
	}
	
	public void TryDisplayLeaderboard()
	{
		// Clearing the wait flag first makes DisplayLeaderboard show the held rows at once instead
		// of storing them again.
		WaitBeforeDisplaying = false;
		if (lastEntries != null)
		{
			DisplayLeaderboard(lastEntries, lastTotalNumberOnServer);
			lastEntries = null;
			lastTotalNumberOnServer = 0;
		}
	}

	protected void AddSelectables(bool error, List<LeaderboardEntry> selectableEntries = null)
	{
		if (PageForAdditionalSelectable != null)
		{
			Selectable parent = PageForAdditionalSelectable.ParentSelectable();
			bool firstTime = !selectablesAdded;
			selectablesAdded = true;
			if (firstTime)
			{
				// First time setting up selectables
				initialSelectableCount = parent.Children.Length;
				initialRowLength = parent.ChildRowLength;
				initialDefaultSelIndex = parent.DefaultSelectableIndex;
				// Kept so RemoveSelectables can put the host's grid back exactly.
				initialChildren = parent.Children;

				// Interaction handling
				Button.OnInteract += ButtonPressed;
				// Rows and button forward cancel to the host's handler, so backing out also works
				// from inside the leaderboard column.
				if (PageForAdditionalSelectable.OnCancel() != null)
				{
					for (int i = 0; i < DisplayEntries.Length; i++)
					{
						DisplayEntries[i].Selectable.OnCancel += PageForAdditionalSelectable.OnCancel();
					}
					Button.OnCancel += PageForAdditionalSelectable.OnCancel();
				}

				// Enable the areas for all the leaderboard buttons
				Button.SelectableArea.ActivateSelectableArea();
				for (int i = 0; i < DisplayEntries.Length; i++)
				{
					DisplayEntries[i].Selectable.SelectableArea.ActivateSelectableArea();
				}
			}
			
			// initialSelectableCount is the number of selectables of the page the leaderboard is added to
			// add one to account for its own column of selectables (leaderboard entries and leaderboard vs friends button)
			int newSelectableCount = initialSelectableCount + 1;
			
			// In Row and Column order
			Selectable[] newChildren = new Selectable[newSelectableCount * selectableRows];
			for (int i = 0; i < newChildren.Length; i++)
			{
				newChildren[i] = null;
			}
			
			// Add the leaderboard entries as a column on the left of the detail page
			if (selectableEntries != null)
			{
				for (int i = 0; i < DisplayEntries.Length; i++)
				{
					if (i < selectableEntries.Count)
					{
						DisplayEntries[i].Selectable.gameObject.SetActive(true);
						DisplayEntries[i].LeaderboardSelectable.Entry = selectableEntries[i];
						newChildren[(initialRowLength + 1) * i] = DisplayEntries[i].Selectable;
						newChildren[(initialRowLength + 1) * i].Parent = parent;
					}
					else
					{
						DisplayEntries[i].Selectable.gameObject.SetActive(false);
					}
				}
			}
			
			// Configure the leaderboard button
			bool supportsLBButton = error || AbstractServices.Instance.SupportsGlobalAndFriendsLeaderboards();
			Button.gameObject.SetActive(supportsLBButton);
			if (supportsLBButton)
			{
				// Add the leaderboard vs friends button to the bottom left
				newChildren[newChildren.Length - 1 - initialSelectableCount] = Button;
				Button.Parent = parent;
			}
			
			// Copies the host's original children into the last cells in their original order.
			for (int i = (newChildren.Length - initialSelectableCount); i < newChildren.Length; i++)
			{
				newChildren[i] = initialChildren[i - (newChildren.Length - initialSelectableCount)];
			}
			parent.Children = newChildren;
			// Shifts the default selection by the same offset so it still points at the host's
			// original default.
			parent.DefaultSelectableIndex = initialDefaultSelIndex + (newChildren.Length - initialSelectableCount);
			parent.ChildRowLength = initialRowLength + 1;
			parent.Init();
		}
	}
	
	protected void RemoveSelectables()
	{
		if (selectablesAdded && PageForAdditionalSelectable != null)
		{
			Selectable parent = PageForAdditionalSelectable.ParentSelectable();
			selectablesAdded = false;
			Button.OnInteract -= ButtonPressed;
			if (PageForAdditionalSelectable.OnCancel() != null)
			{
				Button.OnCancel -= PageForAdditionalSelectable.OnCancel();
			}
			Button.gameObject.SetActive(false);
			
			for (int i = 0; i < DisplayEntries.Length; i++)
			{
				if (PageForAdditionalSelectable.OnCancel() != null)
				{
					DisplayEntries[i].Selectable.OnCancel -= PageForAdditionalSelectable.OnCancel();
				}
				DisplayEntries[i].Selectable.gameObject.SetActive(false);
				// Null out the entries on our selectables
				DisplayEntries[i].LeaderboardSelectable.Entry = null;
			}
			
			// Restores the saved children and default index, and takes back the extra column added
			// by AddSelectables.
			parent.Children = initialChildren;
			initialChildren = null;
			parent.DefaultSelectableIndex = initialDefaultSelIndex;
			parent.ChildRowLength--;
			parent.Init();
		}
	}
	
	protected void UpdateTypeDisplay()
	{
		if (FriendsOnly)
		{
			Localization.SetTerm("BombBinder/leaderboard_friendsonly", Subtitle.gameObject);
		}
		else
		{
			Localization.SetTerm("BombBinder/leaderboard_allplayers", Subtitle.gameObject);
		}
	}
	
	protected void UpdateButtonText(bool error)
	{
		if (error)
		{
			Localization.SetTerm("BombBinder/leaderboard_retry", ButtonLabel.gameObject);
		}
		else if (FriendsOnly)
		{
			Localization.SetTerm("BombBinder/leaderboard_viewall", ButtonLabel.gameObject);
		}
		else
		{
			Localization.SetTerm("BombBinder/leaderboard_viewfriends", ButtonLabel.gameObject);
		}
	}
	
	protected bool ButtonPressed()
	{
		// While rows are shown, flips between global and friends and requests again; the host grid
		// is rebuilt without rows until the new reply arrives.
		if (ListObjects.activeInHierarchy)
		{
			ClearLeaderboardDisplay(true, false);
			FriendsOnly = !FriendsOnly;
			AddSelectables(false);
			UpdateButtonText(false);
			Populate(lastMissionID, FriendsOnly, true);
		}
		else if (ErrorObjects.activeInHierarchy && currentRequest == null)
		{
			// Retry the leaderboard request if there's an error and we're not already waiting for a response
			if (!string.IsNullOrEmpty(lastMissionID))
			{
				logger.Info("Retrying leaderboard request...");
				ClearLeaderboardDisplay(true, false);
				Populate(lastMissionID, FriendsOnly, true);
			}
			else
			{
				logger.Error("Trying to retry leaderboard request, but the missionID is null/empty! This shouldn't happen...");
			}
		}
		else
		{
			// Just in case something weird happens, don't want any exceptions from trying to set the state of leaderboards that are shutting down
		}
		return false;
	}

	protected void OnDestroy()
	{
		// Detaches from the mediator and from any pending request when the page is destroyed.
		CleanupOldLeaderboardRequest();
	}

	protected static ILog logger = LogManager.GetLogger(typeof(LeaderboardPage));
}
