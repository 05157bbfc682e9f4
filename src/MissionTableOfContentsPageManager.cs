/*
 * Builds and navigates the bomb binder's table-of-contents pages. SetupTableOfContentsMetaData
 * gathers metadata for either the base game list or the conference list, adds any enabled mod
 * lists, and turns each into a MissionTableOfContents. When there is more than one list, it puts a
 * top-level list first whose entries link to the others through selectable parent and child links.
 * The current list index and page index are state shared by ShowPage, the next, previous and
 * cancel handlers, and the lookups. ShowPage activates only the page at that index pair. Init must
 * run before any navigation, and a localization change clears the pages and rebuilds everything.
 */
using Assets.Scripts;
using Assets.Scripts.BombBinder;
using Assets.Scripts.Missions;
using Assets.Scripts.Settings;
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MissionTableOfContentsPageManager : MonoBehaviour
{
	/// <summary>
	/// Prefab cloned once for each page that CreatePages builds.
	/// </summary>
	public MissionTableOfContentsPage MissionListPagePrefab;

	/// <summary>
	/// Assigned from code rather than the inspector. Its Selectable is the parent handed to each
	/// list, and ShowLastViewedPage deactivates its selectable area.
	/// </summary>
	[HideInInspector]
	public BombBinder BombBinder;

	/// <summary>
	/// Metadata in build order: the base or conference list first, then mods. HasMultipleToCs uses
	/// this count, not the count of built lists.
	/// </summary>
	protected List<TableOfContentsMetaData> tocMetaDataList;
	/// <summary>
	/// Built lists. When a top-level list exists it sits at index 0, so every other list's index is
	/// one past its metadata index.
	/// </summary>
	protected List<MissionTableOfContents> tableOfContentsList;

	/// <summary>
	/// Index into tableOfContentsList. When several lists exist, 0 is the top-level list.
	/// </summary>
	protected int currentToCIndex = 0;
	protected int currentPageIndex = 0;

	/// <summary>
	/// Custom list setting the pages were built with. ShowPage compares it with the live setting to
	/// detect a change.
	/// </summary>
	protected DemoSettings.CustomTableOfContents currentCustomToC;

	/// <summary>
	/// Makes Init build only once unless it is forced.
	/// </summary>
	protected bool inited = false;


	/// <summary>
	/// Page at the current index pair. It throws if either index is out of range.
	/// </summary>
	public MissionTableOfContentsPage CurrentToCPage
	{
		get
		{
			return tableOfContentsList[currentToCIndex].Pages[currentPageIndex];
		}
	}

	protected List<MissionTableOfContentsPage> CurrentPages
	{
		get
		{
			return tableOfContentsList[currentToCIndex].Pages;
		}
	}

	/// <summary>
	/// Builds the lists on the first call, or again whenever force is true.
	/// </summary>
	public void Init(bool force)
	{
		if (!this.inited || force)
		{
			this.inited = true;
			this.SetupTableOfContentsMetaData();
		}
	}

	/// <summary>
	/// Clears every list's pages and then forces a rebuild so that new text is applied. The list is
	/// null before the first build, hence the null check.
	/// </summary>
	public void ForceFullRefresh()
	{
		if (tableOfContentsList != null)
		{
			for (int i = 0; i < tableOfContentsList.Count; i++)
			{
				tableOfContentsList[i].ClearPages();
			}
		}
		this.Init(true);
	}

	/// <summary>
	/// Subscribing here and unsubscribing in OnDestroy keeps the localization event from calling a
	/// destroyed manager.
	/// </summary>
	public void Awake()
	{
		Localization.OnLocalizeEvent += ForceFullRefresh;
	}

	public void OnDestroy()
	{
		Localization.OnLocalizeEvent -= ForceFullRefresh;
	}

	/// <summary>
	/// Replaces both collections outright. It finishes by restoring the saved position and showing
	/// that page without sound.
	/// </summary>
	private void SetupTableOfContentsMetaData()
	{
		this.tocMetaDataList = new List<TableOfContentsMetaData>();
		this.tableOfContentsList = new List<MissionTableOfContents>();

		// The conference setting swaps the base game list for a fixed list. None and any other
		// value use the mission database's list.
		switch (DemoManager.Instance.Settings.CustomToC)
		{
			case DemoSettings.CustomTableOfContents.Conference:
				TableOfContentsMetaData conferenceToC = CreateConferenceDemoToCMetaData(DemoManager.Instance.Settings.ConferenceToCSectionName);
				this.tocMetaDataList.Add(conferenceToC);
				break;

			case DemoSettings.CustomTableOfContents.None:
			default:
				TableOfContentsMetaData defaultMetaData = CreateDefaultToCMetaData();
				this.tocMetaDataList.Add(defaultMetaData);
				break;
		}

		// Null mod entries are skipped, so they never become lists.
		if (ModManager.Instance.AreModsEnabled())
		{
			for (int modIndex = 0; modIndex < ModManager.Instance.ModMissionToCs.Count; modIndex++)
			{
				var modToc = ModManager.Instance.ModMissionToCs[modIndex];
				if (modToc != null)
				{
					this.tocMetaDataList.Add(modToc);
				}
			}
		}

		// The final Init argument is true for these lists and false for the top-level list built
		// below.
		foreach (TableOfContentsMetaData tocData in this.tocMetaDataList)
		{
			MissionTableOfContents toc = new MissionTableOfContents();
			toc.Init(this, tocData, this.BombBinder.Selectable, true);
			this.tableOfContentsList.Add(toc);
		}

		// Each page has a selectable that represents the ToC entry on it that was selected to get to that
		// page. This top-level ToC has parent selectables set for the ToC-type entries. Now that all
		// the other ToC pages are setup, set parent selectables on those pages.
		if (this.HasMultipleToCs())
		{
			// Add meta data for the top-level ToC.
			TableOfContentsMetaData topToCMetaData = new TableOfContentsMetaData();
			// Its single section holds the ID of every gathered list, in build order.
			topToCMetaData.ID = "toc_toplevel";
			string topToCDisplayTerm = "BombBinder/ParentToCName";
			topToCMetaData.DisplayNameTerm = topToCDisplayTerm;
			topToCMetaData.AddSection(topToCDisplayTerm, this.tocMetaDataList.Select((TableOfContentsMetaData t) => t.ID).ToList(), true);
			MissionTableOfContents topLevelToC = new MissionTableOfContents();
			topLevelToC.Init(this, topToCMetaData, this.BombBinder.Selectable, false);
			// Inserting at 0 shifts every other list up by one. For example, with the base list
			// and one mod, the base list moves to index 1 and the mod list to index 2.
			this.tableOfContentsList.Insert(0, topLevelToC);

			foreach (MissionTableOfContentsPage page in topLevelToC.Pages)
			{
				foreach (MissionTableOfContentsEntry entry in page.Entries)
				{
					MissionTableOfContentsToCEntry tocEntry = entry as MissionTableOfContentsToCEntry;
					if (tocEntry != null)
					{
						// Replaces any existing children, so the sub-list's first page becomes the
						// entry's only child.
						tocEntry.Selectable.Children = new Selectable[1];
						// GetToC returns the first list with a matching ID. Every ID here came
						// from tocMetaDataList, and each of those entries became a built list.
						var pages = this.GetToC(tocEntry.ToCID).Pages;
						tocEntry.Selectable.Children[0] = pages[0].Selectable; // Set ToC entry's first child to the first page of the sub ToC.

						// Set first page of the sub ToC to have the ToC entry as its parent, so upon "cancel" the
						// user is taken back to the entry page of their original ToC.
						foreach (MissionTableOfContentsPage p in pages)
						{
							// Every page of the sub-list gets the entry as its parent, not only
							// the first page.
							p.Selectable.Parent = tocEntry.Selectable;
						}
					}
				}
			}
		}

		// Recorded so that ShowPage can notice if the setting changes later.
		this.currentCustomToC = DemoManager.Instance.Settings.CustomToC;
		// Restores the last viewed position. The page index is clamped to the current list, so a
		// saved page 5 in a three-page list becomes 2.
		this.currentToCIndex = SetupState.LastBombBinderTOCIndex;
		this.currentPageIndex = SetupState.LastBombBinderTOCPage;
		this.currentPageIndex = Mathf.Clamp(this.currentPageIndex, 0, this.CurrentPages.Count - 1);

		this.ShowPage(this.currentToCIndex, this.currentPageIndex, false);
	}

	/// <summary>
	/// Linear search by ID. The first match wins, and null means no list has that ID.
	/// </summary>
	public MissionTableOfContents GetToC(string tocID)
	{
		for (int i = 0; i < this.tableOfContentsList.Count; i++)
		{
			if (this.tableOfContentsList[i].ToCID.Equals(tocID))
			{
				return this.tableOfContentsList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Gives the database's list metadata a fixed ID and display term before it is used.
	/// </summary>
	protected TableOfContentsMetaData CreateDefaultToCMetaData()
	{
		TableOfContentsMetaData tocData = MissionManager.Instance.MissionDB.TableOfContents;

		// Hard code information backwards compatible with old formatted Default_Table_of_Contents.xml doc, which had didn't
		// have ID or DisplayName attributes.
		tocData.ID = "toc_basegame";
		tocData.DisplayNameTerm = "Missions/DefaultToCName";

		return tocData;
	}

	/// <summary>
	/// Conference list: one section titled with the given term and holding a fixed mission
	/// sequence. No ID is assigned.
	/// </summary>
	protected TableOfContentsMetaData CreateConferenceDemoToCMetaData(string title)
	{
		TableOfContentsMetaData toc = new TableOfContentsMetaData();

		toc.AddSection(title, new List<string> { "firsttime", "onestepup", "giantleap", "fiendish", "iamhardcore" }, true);
		return toc;
	}

	/// <summary>
	/// Builds pages until PopulatePage returns, through its out parameters, a null next section or
	/// mission ID. Each page resumes from the section and mission ID the previous page handed back.
	/// </summary>
	public List<MissionTableOfContentsPage> CreatePages(TableOfContentsMetaData tocData, Selectable parent, bool isMissionList)
	{
		// for consistency on user's DemoBinder, seed before page generation.
		Random.InitState(33);
		List<MissionTableOfContentsPage> pages = new List<MissionTableOfContentsPage>();


		// Missing or empty sections are replaced with one placeholder section holding a single
		// mission ID. This guarantees that Sections[0] and MissionIDs[0] exist and that the loop
		// builds at least one page. The replacement is written back into the caller's metadata.
		if (tocData.Sections == null || tocData.Sections.Count == 0)
		{
			logger.WarnFormat("TableOfContentsMetaData ({0}) does not contain valid sections.", tocData == null ? "null" : tocData.ID);
			tocData.Sections = new List<SectionMetaData>
				{
					new SectionMetaData
					{
						SectionNum = 0,
						TitleTerm =  "BombBinder/error_noSectionsDefined",
						MissionIDs = new List<string>
						{
							string.Empty
						},
						IsUnlocked = true
					}
				};
		}
		SectionMetaData currentSection = tocData.Sections[0];
		string currentMissionID = currentSection.MissionIDs[0];
		int pageNum = 0;
		// A null section or a null mission ID ends the loop.
		while (currentSection != null && currentMissionID != null)
		{
			// Each page is parented to this manager and given an identity local transform, so
			// every page shares the manager's position.
			var missionListPage = Object.Instantiate<MissionTableOfContentsPage>(this.MissionListPagePrefab, Vector3.zero, Quaternion.identity);
			missionListPage.name = string.Format("TableOfContentsPage {0} {1} (Section: {2} \"{3}\")", new object[]
			{
				tocData.ID,
				pageNum,
				currentSection.SectionNum,
				currentSection.TitleTerm
			});
			missionListPage.transform.parent = base.transform;
			missionListPage.transform.localPosition = Vector3.zero;
			missionListPage.transform.localRotation = Quaternion.identity;
			missionListPage.transform.localScale = Vector3.one;

			missionListPage.PageManager = this;
			missionListPage.PopulatePage(tocData, currentSection, currentMissionID, isMissionList, out currentSection, out currentMissionID);
			// Pages start hidden, and ShowPage decides which one is visible.
			missionListPage.gameObject.SetActive(false);
			missionListPage.SetupSelectable(parent);
			pages.Add(missionListPage);
			pageNum++;
		}
		return pages;
	}

	/// <summary>
	/// Refreshes the completion display on every page of every list.
	/// </summary>
	public void RefreshEntries()
	{
		foreach (var toc in tableOfContentsList)
		{
			foreach (var page in toc.Pages)
			{
				page.RefreshCompletionOfEntries();
			}
		}
	}

	/// <summary>
	/// Shows the saved page without sound. Selecting a control and deactivating the binder's
	/// selectable area happen only when there is a single list or the current list is not the
	/// top-level one at index 0.
	/// </summary>
	public void ShowLastViewedPage(bool select)
	{
		this.ShowPage(this.currentToCIndex, this.currentPageIndex, false);
		if (!this.HasMultipleToCs() || this.currentToCIndex > 0)
		{
			MissionTableOfContentsPage missionListPage = this.GetPage(this.currentToCIndex, this.currentPageIndex);
			if (select)
			{
				KTInputManager.Instance.Select(missionListPage.Selectable.GetCurrentChild());
			}

			if (!KTInputManager.Instance.IsMotionControlMode())
			{
				this.BombBinder.Selectable.SelectableArea.DeactivateSelectableArea();
			}
		}

	}

	public int GetCurrentPage()
	{
		return this.currentPageIndex;
	}

	public int GetCurrentToCIndex()
	{
		return this.currentToCIndex;
	}

	/// <summary>
	/// Shows the first page of the list with the given ID, with sound. An unknown ID leaves
	/// everything unchanged.
	/// </summary>
	public void ShowToC(string tocID)
	{

		for (int i = 0; i < this.tableOfContentsList.Count; i++)
		{
			if (this.tableOfContentsList[i].ToCID.Equals(tocID))
			{
				this.currentToCIndex = i;
				this.currentPageIndex = 0;
				this.ShowPage(this.currentToCIndex, this.currentPageIndex, true);
			}
		}
	}

	/// <summary>
	/// If the custom list setting has changed since the last build, it rebuilds everything and
	/// replaces the requested indices with 0, 0. Apart from that rebuild, it never writes the
	/// current indices, so callers set them first.
	/// </summary>
	public void ShowPage(int desiredToCIndex, int desiredPageNum, bool playSound = true)
	{
		if (DemoManager.Instance.Settings.CustomToC != this.currentCustomToC)
		{
			logger.Debug("Custom ToC contents changed, rebuilding.");

			// Custom ToC contents changed until keep rebuilding.
			this.SetupTableOfContentsMetaData();

			// Reset page.
			desiredToCIndex = 0;
			desiredPageNum = 0;
		}

		logger.DebugFormat("Showing ToC {0} page {1}.", desiredToCIndex, desiredPageNum);

		// Every page of every list is visited, so at most one page ends up active. An index pair
		// that matches no page leaves all pages hidden.
		for (int i = 0; i < this.tableOfContentsList.Count; i++)
		{
			bool isCurrentToC = i == desiredToCIndex;

			for (int j = 0; j < this.tableOfContentsList[i].Pages.Count; j++)
			{
				bool isCurrentPage = j == desiredPageNum;

				// When transitioning between pages, set GameObject to active before changing the
				// parent so that the RedactedEffect isn't removed from the page, despite being made
				// active.
				if (isCurrentToC && isCurrentPage)
				{
					tableOfContentsList[i].Pages[j].gameObject.SetActive(true);
					this.tableOfContentsList[i].Pages[j].Selectable.Parent.Children[0] = this.tableOfContentsList[i].Pages[j].Selectable; // Set Right child to point to this page.
					this.tableOfContentsList[i].Pages[j].Selectable.Parent.LastSelectedChild = null;
				}
				else
				{
					tableOfContentsList[i].Pages[j].gameObject.SetActive(false);
				}
			}
		}

		if (playSound)
		{
			MasterAudio.PlaySound3DAtTransformAndForget("pageturnbinder", this.transform);
		}
	}

	/// <summary>
	/// Returns the page at the index pair, or null when no page matches, including for negative
	/// indices.
	/// </summary>
	public MissionTableOfContentsPage GetPage(int desiredToCIndex, int desiredPageNum)
	{
		for (int i = 0; i < this.tableOfContentsList.Count; i++)
		{
			bool isCurrentToC = i == desiredToCIndex;

			for (int j = 0; j < this.tableOfContentsList[i].Pages.Count; j++)
			{
				bool isCurrentPage = j == desiredPageNum;

				if (isCurrentToC && isCurrentPage)
				{
					return this.tableOfContentsList[i].Pages[j];
				}
			}
		}

		return null;
	}


	/// <summary>
	/// Cancel from a sub-list returns to the first page of the list at index 0. At index 0 it does
	/// nothing, so with a single list, cancel never changes the page.
	/// </summary>
	public void HandlePageCancel()
	{
		if (this.currentToCIndex != 0)
		{
			this.currentToCIndex = 0;
			this.currentPageIndex = 0;
			this.ShowPage(this.currentToCIndex, this.currentPageIndex, true);
		}
	}

	/// <summary>
	/// Moves forward one page, then selects Next if it is active and otherwise Previous, so focus
	/// stays on a page-turn control.
	/// </summary>
	public void ShowNextPage()
	{
		this.currentPageIndex++;
		this.ShowPage(this.currentToCIndex, this.currentPageIndex, true);

		// Select the first selectable button on the newly brought-up page
		if (this.CurrentPages[this.currentPageIndex].NextButton.activeSelf)
		{
			KTInputManager.Instance.Select(this.CurrentPages[this.currentPageIndex].NextButton.GetComponent<Selectable>());
		}
		else if (this.CurrentPages[this.currentPageIndex].PreviousButton.activeSelf)
		{
			KTInputManager.Instance.Select(this.CurrentPages[this.currentPageIndex].PreviousButton.GetComponent<Selectable>());
		}
		else
		{
			logger.Error("Both next and previous buttons on new page are inactive!");
		}
	}

	/// <summary>
	/// On the first page it does not turn back. Instead it passes cancel to the input manager, and
	/// in motion control mode it selects the Previous button first.
	/// </summary>
	public void ShowPreviousPage()
	{
		if (this.currentPageIndex > 0)
		{
			this.currentPageIndex--;
			this.ShowPage(this.currentToCIndex, this.currentPageIndex, true);

			// Select the first selectable button on the newly brought-up page
			if (this.CurrentPages[this.currentPageIndex].PreviousButton.activeSelf)
			{
				KTInputManager.Instance.Select(this.CurrentPages[this.currentPageIndex].PreviousButton.GetComponent<Selectable>());
			}
			else if (this.CurrentPages[this.currentPageIndex].NextButton.activeSelf)
			{
				KTInputManager.Instance.Select(this.CurrentPages[this.currentPageIndex].NextButton.GetComponent<Selectable>());
			}
			else
			{
				logger.Error("Both next and previous buttons on new page are inactive!");
			}
		}
		else
		{
			if (KTInputManager.Instance.IsMotionControlMode())
			{
				KTInputManager.Instance.Select(this.CurrentPages[this.currentPageIndex].PreviousButton.GetComponent<Selectable>());
			}
			KTInputManager.Instance.HandleCancel();
		}
	}

	/// <summary>
	/// Counts metadata entries, so after a build a top-level list exists exactly when this is true.
	/// </summary>
	public bool HasMultipleToCs()
	{
		return this.tocMetaDataList.Count > 1;
	}

	/// <summary>
	/// Returns the first matching mission entry, searching lists and pages in order. When a
	/// top-level list exists, it is searched first.
	/// </summary>
	public MissionTableOfContentsMissionEntry GetMissionEntry(string missionID)
	{
		foreach (var toc in tableOfContentsList)
		{
			foreach (var page in toc.Pages)
			{
				var missionEntry = page.GetMissionEntry(missionID);
				if (missionEntry != null)
				{
					return missionEntry;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Same search as GetMissionEntry, but it also reports the list and page indices. On a miss it
	/// returns false with -1, -1 and null.
	/// </summary>
	public bool FindMissionInBinder(string missionID, out int tocIndex, out int pageIndex, out MissionTableOfContentsMissionEntry entry)
	{
		tocIndex = -1;
		pageIndex = -1;
		entry = null;
		for (int i = 0; i < tableOfContentsList.Count; i++)
		{
			var toc = tableOfContentsList[i];
			for (int j = 0; j < toc.Pages.Count; j++)
			{
				var page = toc.Pages[j];
				var missionEntry = page.GetMissionEntry(missionID);
				if (missionEntry != null)
				{
					tocIndex = i;
					pageIndex = j;
					entry = missionEntry;
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the first entry, on any page of any list, that links to the list with this ID, or
	/// null if none does.
	/// </summary>
	public MissionTableOfContentsToCEntry GetToCEntry(string tocID)
	{
		foreach (var toc in tableOfContentsList)
		{
			foreach (var page in toc.Pages)
			{
				var tocEntry = page.GetToCEntry(tocID);
				if (tocEntry != null)
				{
					return tocEntry;
				}
			}
		}
		return null;
	}

	protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(MissionTableOfContentsPageManager));
}
