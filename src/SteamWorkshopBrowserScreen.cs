/*
 * Browses Steam Workshop items or collections ten per page, filtered by a tag group or by the
 * user's favourites and sorted by date or vote. Any change of filter or sort resets to the first
 * page and calls Query. Query hides the list, starts a request through SteamWorkshopRequestManager
 * and keeps its GameObject in currentQuery. OnQueryAll fills entries from the returned batch,
 * updates the labels and rebuilds the navigation grid, and Back or cancel pops the screen.
 */
using System;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using log4net;
using Assets.Scripts.Mods.Screens;
using Assets.Scripts.Mods;

public class SteamWorkshopBrowserScreen : MenuScreen
{
    public WorkshopBrowserEntry WorkshopBrowserEntryPrefab;
    public SteamWorkshopBrowserTagButton TagButtonPrefab;
    public TMPro.TextMeshProUGUI ScreenTitle;
    public TMPro.TextMeshProUGUI PageDisplay;
    public TMPro.TextMeshProUGUI Status;
    public GameObject TagButtonsLayoutParent;
    public GameObject ResultsListLayoutParent;

    public Selectable SortByDateButton;
    public Selectable SortByVoteButton;
    public Selectable NextButton;
    public Selectable PrevButton;
    public Selectable BackButton;

    protected Selectable selectable;

    /// <summary>
    /// tagButtons[0] is the all-items filter; OnTagButtonPressed highlights whichever button was
    /// pressed.
    /// </summary>
    protected List<SteamWorkshopBrowserTagButton> tagButtons;
    /// <summary>
    /// A fixed pool of NUM_ENTRIES_PER_PAGE entries created once in Awake and reused for every
    /// page; only active ones hold results.
    /// </summary>
    protected List<WorkshopBrowserEntry> workshopItemEntries;

    public Material SelectedButtonMaterial;
    public Material DefaultButtonMaterial;

    protected enum QueryType { AllUGC, UserUGC };

    // Query parameters, these are always valid, they only change when set by the user.
    protected QueryType currentQueryType = QueryType.AllUGC;
    protected EUGCMatchingUGCType queryItemType = EUGCMatchingUGCType.k_EUGCMatchingUGCType_Items;
    /// <summary>
    /// Page size, and also the size of the entry pool, so changing it changes both.
    /// </summary>
    protected uint NUM_ENTRIES_PER_PAGE = 10;
    /// <summary>
    /// Zero-based index of the first item on the current page, moved up or down by the page size.
    /// </summary>
    protected uint startingEntryIndex = 0;
    /// <summary>
    /// Total reported by the last completed query; zero until results arrive, which keeps both
    /// paging buttons hidden.
    /// </summary>
    protected uint currentQueryTotalItems = 0;
    
    // Query-all parameters
    protected EUGCQuery queryType = EUGCQuery.k_EUGCQuery_RankedByPublicationDate;
    protected List<string> queryRequiredTags = null;

    // Query-user parameters
    protected EUserUGCList userUGCListType = EUserUGCList.k_EUserUGCList_Favorited;
    protected EUserUGCListSortOrder userUGCSortOrder = EUserUGCListSortOrder.k_EUserUGCListSortOrder_SubscriptionDateDesc;

    /// <summary>
    /// The GameObject of the outstanding request, destroyed before a new query starts and when the
    /// screen is disabled.
    /// </summary>
    protected GameObject currentQuery;

    protected override void Awake()
    {
        base.Awake();
        // Must be assigned before the tag buttons and entries are created, because each is
        // parented to it.
        selectable = GetComponent<Selectable>();

        tagButtons = new List<SteamWorkshopBrowserTagButton>();
        tagButtons.Add(this.CreateTagButton("ModManager/button_filterAll", new List<string>(), false));
        // Highlighted at start to match the default AllUGC query type.
        this.tagButtons[0].GetComponent<Image>().material = SelectedButtonMaterial;
        
        // group all combinable module tags together
        tagButtons.Add(this.CreateTagButton("ModManager/button_filterModules", new List<string>() { "Regular Module", "Needy Module" }, false));
        tagButtons.Add(this.CreateTagButton("ModManager/button_filterMissions", new List<string>() { "Missions" }, false));
        tagButtons.Add(this.CreateTagButton("ModManager/button_filterOther", new List<string>() { "Setup Room", "Gameplay Room", "Audio", "Bomb Casing", "Widget", "Other" }, false));
        // The favourites button carries no tags; its FavoritesOnly flag switches queries to the
        // user list instead.
        tagButtons.Add(this.CreateTagButton("ModManager/button_filterMyFavorites", new List<string>(), true));

        SortByDateButton.OnInteract += this.HandleSortByDate;
        // Highlighted at start to match the default publication-date ranking.
        SortByDateButton.GetComponent<Image>().material = SelectedButtonMaterial;
        SortByVoteButton.OnInteract += this.HandleSortByVote;

        NextButton.OnInteract += this.HandleNextPage;
        PrevButton.OnInteract += this.HandlePrevPage;

        BackButton.OnInteract += this.HandleBack;

        workshopItemEntries = new List<WorkshopBrowserEntry>();
        for (int i = 0; i < NUM_ENTRIES_PER_PAGE; ++i)
        {
            WorkshopBrowserEntry entry = this.CreateWorkshopItemEntry();
            entry.name = "entry_" + i;

            workshopItemEntries.Add(entry);
        }

        // all buttons should be interpretted as cancel
        foreach (Selectable selectable in GetComponentsInChildren<Selectable>())
        {
            // The entries and tag buttons already exist at this point, so they are included as
            // well.
            selectable.OnCancel += this.HandleBack;
        }

        // Hide all displayed results by default
        for (int i = (int)NUM_ENTRIES_PER_PAGE-1; i >=0 ; --i)
        {
            // Walking backwards and moving each entry to the front leaves entry_0 to entry_9 in
            // order at the top of the results layout.
            workshopItemEntries[i].transform.SetAsFirstSibling();
            workshopItemEntries[i].gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {
        // Refreshes the user's vote on visible entries each time the screen is enabled again; the
        // null check skips the case where the pool does not exist yet.
        if (workshopItemEntries != null)
        {
            for (int i = 0; i < workshopItemEntries.Count; ++i)
            {
                if (workshopItemEntries[i].gameObject.activeSelf)
                {
                    workshopItemEntries[i].RefreshUserVote();
                }
            }
        }
    }

    protected WorkshopBrowserEntry CreateWorkshopItemEntry()
    {
        WorkshopBrowserEntry entryObj = Instantiate<WorkshopBrowserEntry>(WorkshopBrowserEntryPrefab, ResultsListLayoutParent.transform);
        entryObj.transform.localPosition = Vector3.zero;

        entryObj.GetComponent<Selectable>().Parent = selectable;

        return entryObj;
    }

    protected SteamWorkshopBrowserTagButton CreateTagButton(string term, List<string> tags, bool favoritesOnly)
    {
        SteamWorkshopBrowserTagButton tagButtonObj = Instantiate<SteamWorkshopBrowserTagButton>(TagButtonPrefab, TagButtonsLayoutParent.transform);
        tagButtonObj.transform.localPosition = Vector3.zero;

        tagButtonObj.GetComponent<Selectable>().Parent = selectable;
        tagButtonObj.TagStrings = tags;
        tagButtonObj.Parent = this;
        tagButtonObj.FavoritesOnly = favoritesOnly;

        Localization.SetTerm(term, tagButtonObj.Label.gameObject);
        return tagButtonObj;
    }

    /// <summary>
    /// Only sets the title and item type; no query starts here, so the next Query, run when entry
    /// completes, uses the new type.
    /// </summary>
    public void Configure(bool isCollection)
    {
        if (isCollection)
        {
            Localization.SetTerm("ModManager/title_steamWorkshopCollections", ScreenTitle.gameObject);
            this.queryItemType = EUGCMatchingUGCType.k_EUGCMatchingUGCType_Collections;
        }
        else
        {
            Localization.SetTerm("ModManager/title_steamWorkshopItems", ScreenTitle.gameObject);
            this.queryItemType = EUGCMatchingUGCType.k_EUGCMatchingUGCType_Items;
        }
    }

    /// <summary>
    /// Chooses the all-items or favourites query, then applies the button's tags, which resets to
    /// page one and queries immediately.
    /// </summary>
    public void OnTagButtonPressed(SteamWorkshopBrowserTagButton selectedButton)
    {
        // favorites queries should use QueryUserUGC
        if (selectedButton.FavoritesOnly)
        {
            this.currentQueryType = QueryType.UserUGC;
        }
        else
        {
            this.currentQueryType = QueryType.AllUGC;
        }

        this.SetRequiredTags(selectedButton.TagStrings);

        // toggle highlight the selected button and unhighlight currently selected button
        foreach(SteamWorkshopBrowserTagButton btn in this.tagButtons)
        {
            
            btn.GetComponent<Image>().material = (btn == selectedButton) ? this.SelectedButtonMaterial : DefaultButtonMaterial;
        }
    }

    /// <summary>
    /// Only items and collections with all of these tags will be returned in the query.
    /// Used for query-all.
    /// </summary>
    /// <param name="tags">The required tags.</param>
    public void SetRequiredTags(List<string> tags)
    {
        // A null list becomes empty, so queries always receive a list.
        if (tags == null)
        {
            tags = new List<string>();
        }
        this.queryRequiredTags = tags;

        this.QueryParametersChanged();
    }

    public override void SetupSelection()
    {
        base.SetupSelection();
        List<Selectable> children = new List<Selectable>();

        // The grid has five columns, and every group below fills whole rows so columns line up:
        // the sort row, the five tag buttons, the results, the paging row and the back row.
        selectable.ChildRowLength = 5;

        children.Add(null);
        children.Add(SortByDateButton);
        children.Add(null);
        children.Add(SortByVoteButton);
        children.Add(null);
        
        foreach (SteamWorkshopBrowserTagButton tagButton in tagButtons)
        {
            children.Add(tagButton.GetComponent<Selectable>());
        }

        int numWorkshopItems = 0;
        for (int i = 0; i < workshopItemEntries.Count; ++i)
        {
            if (workshopItemEntries[i].gameObject.activeSelf)
            {
                children.Add(workshopItemEntries[i].GetComponent<Selectable>());
                numWorkshopItems++;
            }
        }

        // Fill out the remaining space in the row with null elements
        int fillCount = (selectable.ChildRowLength - (numWorkshopItems % selectable.ChildRowLength)) % selectable.ChildRowLength;
        // Pads the results to a whole row: 7 entries give (5 - 7 % 5) % 5 = 3 nulls, while 10
        // entries give (5 - 0) % 5 = 0, so no empty row is added.
        for (int i = 0; i < fillCount; ++i)
        {
            children.Add(null);
        }

        // The paging row is left out entirely when neither direction is available, as on a single
        // page or while a query is pending after a reset.
        bool showNextPrev = (this.HasPrevPage() || this.HasNextPage());
        if (showNextPrev)
        {
            children.Add(null);

            if (this.HasPrevPage())
            {
                children.Add(PrevButton);
                PrevButton.gameObject.SetActive(true);
            }
            else
            {
                children.Add(null);
                PrevButton.gameObject.SetActive(false);

                // A hidden button is also deselected, clearing any selection state it held before
                // disappearing.
                PrevButton.HandleDeselect(null);
            }

            children.Add(null);

            if (this.HasNextPage())
            {
                children.Add(NextButton);
                NextButton.gameObject.SetActive(true);
            }
            else
            {
                children.Add(null);
                NextButton.gameObject.SetActive(false);

                NextButton.HandleDeselect(null);
            }

            children.Add(null);
        }
        

        children.Add(null);
        children.Add(null);
        // Back sits in the middle column of its own row.
        children.Add(BackButton);
        children.Add(null);
        children.Add(null);

        selectable.Children = children.ToArray();
        selectable.Init();

        KTInputManager.Instance.RootSelectable = selectable;
        KTInputManager.Instance.SelectRootDefault();
    }

    public override void EnterScreenComplete()
    {
        base.EnterScreenComplete();
        // The first query runs only after the entry transition finishes, using whatever Configure
        // set.
        this.Query();
    }

    public void OnDisable()
    {
        if (currentQuery != null)
        {
            // Query also destroys the previous request object before replacing it.
            Destroy(currentQuery);
        }
    }

    protected bool HandleSortByDate()
    {
        // Both sort fields are set so the choice applies whichever query type is active, then
        // paging resets and a new query starts.
        this.queryType = EUGCQuery.k_EUGCQuery_RankedByPublicationDate;
        this.userUGCSortOrder = EUserUGCListSortOrder.k_EUserUGCListSortOrder_LastUpdatedDesc;

        this.QueryParametersChanged();
        SortByDateButton.GetComponent<Image>().material = SelectedButtonMaterial;
        SortByVoteButton.GetComponent<Image>().material = DefaultButtonMaterial;

        return false;
    }

    protected bool HandleSortByVote()
    {
        this.queryType = EUGCQuery.k_EUGCQuery_RankedByVote;
        this.userUGCSortOrder = EUserUGCListSortOrder.k_EUserUGCListSortOrder_VoteScoreDesc;

        this.QueryParametersChanged();
        SortByVoteButton.GetComponent<Image>().material = SelectedButtonMaterial;
        SortByDateButton.GetComponent<Image>().material = DefaultButtonMaterial;

        return false;
    }

    protected void QueryParametersChanged()
    {
        // Back to the first page; clearing the total hides the paging buttons until the new result
        // count arrives.
        this.startingEntryIndex = 0;
        this.currentQueryTotalItems = 0;
        this.Query();
    }

    protected void Query()
    {
        // hide all elements while we refresh the list.
        for (int i = 0; i < workshopItemEntries.Count; ++i)
        {
            // Entries are hidden and SetupSelection runs before the request, so navigation cannot
            // reach stale results while waiting.
            workshopItemEntries[i].gameObject.SetActive(false);
        }
        PrevButton.gameObject.SetActive(false);
        NextButton.gameObject.SetActive(false);

        this.SetupSelection();
        if (currentQuery != null)
        {
            Destroy(currentQuery);
        }

        Localization.SetTerm("ModManager/label_queryingSteamWorkshop", Status.gameObject);
        Localization.SetTerm("General/EMPTY", PageDisplay.gameObject);

        switch (currentQueryType)
        {
            case QueryType.AllUGC:
                currentQuery = SteamWorkshopRequestManager.Instance.QueryAllUGC(this.queryType, this.queryItemType, this.queryRequiredTags, this.startingEntryIndex, OnQueryAll).gameObject;
                break;

            case QueryType.UserUGC:
                // Both query types report to OnQueryAll.
                currentQuery = SteamWorkshopRequestManager.Instance.QueryUserUGC(this.userUGCListType, this.queryItemType, this.userUGCSortOrder, this.queryRequiredTags, this.startingEntryIndex, OnQueryAll);
                break;
        }
    }

    public void OnQueryAll(List<EResult> results, uint totalResults, List<ModInfo> modInfos)
    {
        // Stored before the result check, so paging reflects the reported total even when the
        // check fails.
        this.currentQueryTotalItems = totalResults;

        if (SteamWorkshopUtil.CheckEResults(results, SteamWorkshopUtil.CheckType.NOT_STRICT, SteamWorkshopUtil.ErrorScreen.SHOW_ERROR_SCREEN))
        {
            // Labels are one-based: with 25 items and startingEntryIndex 20, the label reads 21 to
            // min(25, 30) = 25.
            uint queryResultStart = this.startingEntryIndex + 1;
            uint queryResultEnd = (uint)Mathf.Min(totalResults, startingEntryIndex + NUM_ENTRIES_PER_PAGE);
            if (totalResults > 0)
            {
                Localization.SetTerm("ModManager/label_itemDisplay", PageDisplay.gameObject);
                Localization.SetParameter("START_NUM", queryResultStart.ToString(), PageDisplay.gameObject);
                Localization.SetParameter("END_NUM", queryResultEnd.ToString(), PageDisplay.gameObject);
                Localization.SetParameter("TOTAL_NUM", totalResults.ToString(), PageDisplay.gameObject);
                Localization.SetTerm("General/EMPTY", Status.gameObject);
            }
            else
            {
                Localization.SetTerm("General/EMPTY", PageDisplay.gameObject);
                Localization.SetTerm("ModManager/label_noResults", Status.gameObject);
            }

            int entriesDisplayed = Mathf.Min(workshopItemEntries.Count, modInfos.Count);
            // For example, startingEntryIndex 60 gives startingIndex 10, so modInfos[10] onward
            // fill the page. If the batch holds only 15 items, entriesDisplayed is 10 but the i <
            // modInfos.Count check stops after 5 entries.
            int startingIndex = (int)(startingEntryIndex % 50); // each SteamUGC query is limited to 50 items. Back into the index by mod 50
            int currentIndex = 0; // only advance this index when an item is added
            for (int i = startingIndex; i < startingIndex + entriesDisplayed; ++i)
            {
                if (i < modInfos.Count)
                {
                    workshopItemEntries[currentIndex].gameObject.SetActive(true);
                    workshopItemEntries[currentIndex].SetData(modInfos[i]);
                    // currentIndex counts filled slots separately from i, so entries fill from
                    // slot 0 with no gaps.
                    currentIndex++;
                }
            }
        }
        else
        {
            Localization.SetTerm("General/EMPTY", PageDisplay.gameObject);
            Localization.SetTerm(SteamWorkshopUtil.ERROR_TERM, Status.gameObject);
        }

        // Rebuilt after the entries are activated so the grid includes them and the paging buttons
        // match the new total.
        this.SetupSelection();
    }

    protected bool HasNextPage()
    {
        // With 25 items, index 10 gives 20 < 25, so a next page exists; index 20 gives 30, which
        // does not.
        return startingEntryIndex + NUM_ENTRIES_PER_PAGE < currentQueryTotalItems;
    }

    protected bool HandleNextPage()
    {
        if (HasNextPage())
        {
            // Clamped to the total so the index cannot pass the end of the results.
            startingEntryIndex = (uint)Mathf.Min(currentQueryTotalItems, startingEntryIndex + NUM_ENTRIES_PER_PAGE);
            Query();

            // On the last page Next disappears, so focus moves to Prev when it is visible.
            if (!NextButton.gameObject.activeSelf && PrevButton.gameObject.activeSelf)
            {
                KTInputManager.Instance.Select(PrevButton);
            }
        }
        return false;
    }

    protected bool HasPrevPage()
    {
        // Pages start at multiples of ten, so this is true on every page after the first.
        return startingEntryIndex > 1;
    }

    // startingEntryIndex is added to when going to the next page, and subtracted from when going to the prev page
    protected bool HandlePrevPage()
    {
        if (HasPrevPage())
        {
            // Steps back one page; HasPrevPage keeps this from running on the first page.
            startingEntryIndex = (uint)Mathf.Max(0, startingEntryIndex - NUM_ENTRIES_PER_PAGE);
            Query();

            // On the first page Prev disappears, so focus moves to Next when it is visible.
            if (!PrevButton.gameObject.activeSelf && NextButton.gameObject.activeSelf)
            {
                KTInputManager.Instance.Select(NextButton);
            }
        }
        return false;
    }

    protected bool HandleBack()
    {
        // just pop
        this.ParentMenuManager.PopScreen(null);

        // Clearing the request makes a workshop details response that arrives after leaving be
        // ignored instead of opening the detail screen.
        ModManagerScreenManager.Instance.ClearModDetailRequest();

        return false;
    }
}
