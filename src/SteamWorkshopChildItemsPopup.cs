/*
 * Popup listing the child items a Workshop item requires. Awake builds a fixed pool of 27 entry
 * objects under RequiredItemsPanel, so Awake must have run before SetData. SetData fills entries
 * from the mod's SteamInfo and shows an overflow line when needed. Update refreshes each visible
 * entry's subscribed status every frame. Subscribe All sends the parent and every child to the
 * request manager in one batch.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Mods;
using Assets.Scripts.Mods.Screens;

using Steamworks;

public class SteamWorkshopChildItemsPopup : MenuScreen
{

	public TMPro.TextMeshProUGUI TitleText;
    public TMPro.TextMeshProUGUI InfoText;
	public GameObject RequiredItemsPanel;
	public TMPro.TextMeshProUGUI MoreChildItemsText;

	public ChildItemEntry ChildItemEntryPrefab;
	
	public Selectable SubscribeAllButton;
    public Selectable ViewInWorkshopButton;
    public Selectable BackButton;

    protected Selectable selectable;
    protected SteamWorkshopInfo steamInfo;
    
    protected int outstandingRequests;
    
    protected List<ChildItemEntry> childItemEntries;
	
	public void SetData(ModInfo modInfo)
    {
		steamInfo = modInfo.SteamInfo;

        this.TitleText.text = modInfo.Title;
		Localization.SetParameter("ITEM_COUNT", steamInfo.ChildItems.Count.ToString(), this.InfoText.gameObject);

		// Entries beyond the child count are hidden. With no children, every entry and the
		// overflow text end up hidden.
		for (int i = 0; i < childItemEntries.Count; ++i)
		{
			if (i < modInfo.SteamInfo.ChildItems.Count)
			{
				childItemEntries[i].gameObject.SetActive(true);
				childItemEntries[i].SetData(modInfo.SteamInfo.ChildItems[i]);
			}
			else
			{
				childItemEntries[i].gameObject.SetActive(false);
			}
		}

		// On overflow the last pooled entry gives its slot to the "more" line. With 30 children,
		// entries 0–25 stay visible (26 items) and extraItems = 30 − (27 − 1) = 4. Exactly 27
		// children still fit without the line.
		if (modInfo.SteamInfo.ChildItems.Count > childItemEntries.Count)
		{
			childItemEntries[childItemEntries.Count - 1].gameObject.SetActive(false);
			int extraItems = modInfo.SteamInfo.ChildItems.Count - (childItemEntries.Count - 1);
			MoreChildItemsText.gameObject.SetActive(true);
			Localization.SetParameter("NUM_CHILD_ITEMS", extraItems.ToString(), this.MoreChildItemsText.gameObject);
		}
		else
		{
			MoreChildItemsText.gameObject.SetActive(false);
		}

		RefreshListState();
	}

	protected override void Awake()
	{
		base.Awake();
		this.selectable = this.GetComponent<Selectable>();
		

		SubscribeAllButton.OnInteract += HandleSubscribeAll;
        ViewInWorkshopButton.OnInteract += HandleViewInWorkshop;
		BackButton.OnInteract += HandleBack;

		// Size of the entry pool and thus the most rows shown before the overflow line is used.
		int childEntriesToCreate = 27;


		childItemEntries = new List<ChildItemEntry>(childEntriesToCreate);
		for (int i = 0; i < childEntriesToCreate; ++i)
		{
			// Make the entry a child of the RequiredItemsPanel and set the local position to the center of the parent
			ChildItemEntry entry = Instantiate(this.ChildItemEntryPrefab, this.RequiredItemsPanel.transform);
			entry.transform.localPosition = Vector3.zero;
			entry.name = "child_item_" + i;
			childItemEntries.Add(entry);
		}

		// The entries were instantiated after the overflow text, so it is moved back behind them
		// in sibling order.
		MoreChildItemsText.transform.SetAsLastSibling();

		foreach (Selectable child in GetComponentsInChildren<Selectable>())
		{
			child.OnCancel += HandleBack;
		}
	}

	public override void SetupSelection()
	{
		base.SetupSelection();
		List<Selectable> children = new List<Selectable>();
		children.Add(this.SubscribeAllButton);
        children.Add(this.ViewInWorkshopButton);
		children.Add(this.BackButton);

		this.selectable.Children = children.ToArray();
		this.selectable.Init();
		KTInputManager.Instance.RootSelectable = this.GetComponent<Selectable>();
		KTInputManager.Instance.SelectRootDefault();
	}


    protected void RefreshListState()
    {
		for (int i = 0; i < childItemEntries.Count; ++i)
		{
			// Hidden entries are skipped, including the last one when it is replaced by the
			// overflow line.
			if (i < steamInfo.ChildItems.Count && childItemEntries[i].gameObject.activeSelf)
			{
				childItemEntries[i].RefreshSubscribedStatus();
			}
		}
    }

    protected override void Update()
    {
		base.Update();

		RefreshListState();
    }

#region Handlers

    /// <summary>
    /// Closes this screen.
    /// </summary>
    protected bool HandleBack()
    {
        ParentMenuManager.PopScreen();
        return false;
    }

    protected bool HandleSubscribeAll()
	{
        logger.Info("SubscribeAll");
        
        // The parent item comes first, then each child. Three children give a batch of four IDs.
        List<PublishedFileId_t> subscribeList = new List<PublishedFileId_t>();
        subscribeList.Add(new PublishedFileId_t(this.steamInfo.PublishedFileID));
        subscribeList.AddRange(steamInfo.ChildItems.Select(x => x.FileID));

        SteamWorkshopRequestManager.Instance.SubscribeAll(subscribeList.ToArray(), SubscribeAllComplete);

		return false;
	}

    protected void SubscribeAllComplete(List<EResult> results)
    {
		logger.Info("SubscribeAll complete");
        
        // Failures are checked leniently, and an error screen is shown for problems found.
        SteamWorkshopUtil.CheckEResults(results, SteamWorkshopUtil.CheckType.NOT_STRICT, SteamWorkshopUtil.ErrorScreen.SHOW_ERROR_SCREEN);
    }

	protected bool HandleViewInWorkshop()
	{
		SteamFriends.ActivateGameOverlayToWebPage("steam://url/CommunityFilePage/" + steamInfo.PublishedFileID);

		return false;
	}
#endregion
}
