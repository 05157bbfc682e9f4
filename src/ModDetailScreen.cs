/*
 * Shows one mod's details on a menu screen and lets the player vote, favorite, subscribe,
 * unsubscribe or open the Workshop page for it. Awake builds the tag objects and child entries
 * once and wires the buttons. SetData then fills the screen for one ModInfo, and SetupSelection
 * builds the controller navigation from that data. Every Update polls Steam for the item's state
 * and redraws only when the state changes or isDirty is set. Vote and favorite callbacks set
 * isDirty so the next frame redraws. SetData must run before SetupSelection or Update, because
 * both read modInfo without a null check.
 */
using Assets.Scripts.Mods;
using Assets.Scripts.Mods.Screens;
using Assets.Scripts.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Kept current for the mod held in modInfo: each Update refreshes the status text, vote and
/// favorite materials and subscribe label.
/// </summary>
public class ModDetailScreen : MenuScreen
{
	public TMPro.TextMeshProUGUI TitleText;
	public TMPro.TextMeshProUGUI ByText;
	public TMPro.TextMeshProUGUI AuthorText;
	public TMPro.TextMeshProUGUI DescriptionText;
	public TMPro.TextMeshProUGUI NoDescriptionText;
	public RawImage PreviewImage;
	public GameObject StatusPanel;
	public TMPro.TextMeshProUGUI StatusText;
	public TMPro.TextMeshProUGUI FileSizeText;
	public GameObject CollectionPanel;
	public TMPro.TextMeshProUGUI MoreChildItemsText;
	public ChildItemEntry ChildItemEntryPrefab;
	public GameObject TagsParent;
	public GameObject TagPrefab;
	public List<GameObject> SteamObjects;

	public Selectable VoteUpButton;
	public RawImage VoteUpImage;
	public Material VoteUpMaterial;
	public Material VoteUpTransparentMaterial;
	public Selectable VoteDownButton;
	public RawImage VoteDownImage;
	public Material VoteDownMaterial;
	public Material VoteDownTransparentMaterial;
	public Selectable FavoriteButton;
	public Selectable SubscribeButton;
	public Selectable UnsubscribeButton;
	public Selectable OpenWorkshopButton;
	public TMPro.TextMeshProUGUI SubscribeButtonText;
	public TMPro.TextMeshProUGUI UnsubscribeButtonText;
	public TMPro.TextMeshProUGUI FavoriteButtonText;
	public RawImage FavoriteButtonImage;
	public Material FavoriteButtonMaterialFav;
	public Material FavoriteButtonMaterialNotFav;
	public TMPro.TextMeshProUGUI VoteUpCount;
	public TMPro.TextMeshProUGUI VoteDownCount;
	public Selectable BackButton;

	/// <summary>
	/// Item state from the last refresh. HandleChangeSubscription and UpdateDownloadProgress read
	/// this cached value, not a fresh query.
	/// </summary>
	protected EItemState currentItemState;
	protected ModInfo modInfo;
	/// <summary>
	/// Forces the next RefreshSteamState to redraw even when the Steam item state has not changed,
	/// for example after a vote, which does not alter EItemState.
	/// </summary>
	protected bool isDirty;
	protected Selectable selectable;
	protected List<ChildItemEntry> childItemEntries;
	/// <summary>
	/// Maps each workshop tag key to a tag object built once in Awake. The objects are hidden in
	/// SetData and shown in RefreshSteamState.
	/// </summary>
	protected Dictionary<string, GameObject> tags;

	protected override void Awake()
	{
		base.Awake();

		selectable = GetComponent<Selectable>();

		VoteUpButton.OnInteract += HandleVoteUp;
		VoteDownButton.OnInteract += HandleVoteDown;
		FavoriteButton.OnInteract += HandleFavorite;
		SubscribeButton.OnInteract += HandleChangeSubscription;
		UnsubscribeButton.OnInteract += HandleUnsubscribe;
		OpenWorkshopButton.OnInteract += HandleOpenWorkshop;
		BackButton.OnInteract += HandleBack;

		// Makes one hidden tag object per entry in TagTermMap, with its label set through the
		// localization term. Which ones show is decided per mod later.
		tags = new Dictionary<string, GameObject>();
		foreach (KeyValuePair<string, string> pair in SteamWorkshopUtil.TagTermMap)
		{
			string tag = pair.Key;
			string term = pair.Value;
			GameObject newTag = GameObject.Instantiate(TagPrefab, TagsParent.transform);
			newTag.transform.localPosition = Vector3.zero;
			Localization.SetTerm(term, newTag.GetComponentInChildren<TMPro.TextMeshProUGUI>().gameObject);
			newTag.SetActive(false);
			tags.Add(tag, newTag);
		}

		// Builds a fixed pool of 14 child entries, so a collection with more children shows a
		// "more" line instead of more rows; see SetData.
		int numChildItems = 14;
		childItemEntries = new List<ChildItemEntry>(numChildItems);
		for (int i = 0; i < numChildItems; i++)
		{
			ChildItemEntry childItemEntry = GameObject.Instantiate<ChildItemEntry>(ChildItemEntryPrefab, CollectionPanel.transform);
			childItemEntry.transform.localPosition = Vector3.zero;
			childItemEntry.name = "child_item_" + i;
			childItemEntries.Add(childItemEntry);
		}
		// Moves the "more items" text after the entries just instantiated, so it sits below them
		// in the collection panel.
		MoreChildItemsText.transform.SetAsLastSibling();

		// GetComponentsInChildren also returns this object's own Selectable, so cancel from the
		// screen root or any control goes back.
		Selectable[] selectables = GetComponentsInChildren<Selectable>();
		foreach (Selectable childSelectable in selectables)
		{
			childSelectable.OnCancel += HandleBack;
		}
	}

	/// <summary>
	/// Builds the navigation children list. Null entries keep the slots of empty positions, so both
	/// Steam layouts have 12 entries and non-Steam mods have only 3, ending with Back.
	/// </summary>
	public override void SetupSelection()
	{
		base.SetupSelection();
		List<Selectable> selectables = new List<Selectable>();
		switch (modInfo.ModSource)
		{
			case ModInfo.ModSourceEnum.SteamWorkshop:
				selectables.Add(VoteUpButton);
				selectables.Add(VoteDownButton);
				selectables.Add(FavoriteButton);
				selectables.Add(OpenWorkshopButton);
				selectables.Add(null); // spacer
				selectables.Add(null); // spacer
				// Collections put Unsubscribe in the slot that a single item leaves null, because
				// SetData shows that button only for collections.
				if (modInfo.SteamInfo.IsCollection)
				{
					selectables.Add(null);
					selectables.Add(SubscribeButton);
					selectables.Add(UnsubscribeButton);
				}
				else
				{
					selectables.Add(null);
					selectables.Add(SubscribeButton);
					selectables.Add(null);
				}
				break;
		}

		selectables.Add(null); // spacer
		selectables.Add(BackButton);
		selectables.Add(null);

		selectable.Children = selectables.ToArray();
		selectable.Init();

		// Steam items start with Subscribe selected. Every other source starts on Back, the only
		// control it offers.
		switch (modInfo.ModSource)
		{
			case ModInfo.ModSourceEnum.SteamWorkshop:
				selectable.DefaultSelectableIndex = Array.IndexOf(selectable.Children, SubscribeButton);
				break;
			default:
				selectable.DefaultSelectableIndex = Array.IndexOf(selectable.Children, BackButton);
				break;
		}
		KTInputManager.Instance.RootSelectable = GetComponent<Selectable>();
		KTInputManager.Instance.SelectRootDefault();
	}

	/// <summary>
	/// Fills the screen for one mod. This must run before SetupSelection and Update. It ends by
	/// marking the screen dirty and refreshing at once, so status text appears without waiting a
	/// frame.
	/// </summary>
	public void SetData(ModInfo mod)
	{
		modInfo = mod;
		TitleText.text = mod.Title;
		AuthorText.text = mod.Author;

		// A null or empty description hides the description text and shows the placeholder text
		// instead.
		if (string.IsNullOrEmpty(mod.Description))
		{
			DescriptionText.gameObject.SetActive(false);
			NoDescriptionText.gameObject.SetActive(true);
		}
		else
		{
			DescriptionText.gameObject.SetActive(true);
			NoDescriptionText.gameObject.SetActive(false);
			DescriptionText.text = SteamWorkshopUtil.ConvertSteamTags(mod.Description);
		}

		// Local mods load their preview texture at once. Workshop mods clear the old image and
		// request it asynchronously, and the callback applies it.
		if (modInfo.ModSource == ModInfo.ModSourceEnum.Local)
		{
			Texture2D previewTexture = ModManager.Instance.GetLocalPreviewTexture(modInfo);
			PreviewImage.color = Color.white;
			SteamWorkshopUtil.SetPreviewImagePreservingAspectRatio(PreviewImage, previewTexture);
		}
		else
		{
			PreviewImage.texture = null;
			SteamWorkshopRequestManager.Instance.GetPreviewTexture(new PublishedFileId_t(modInfo.SteamInfo.PublishedFileID), modInfo.PreviewTextureURL, OnPreviewTextureDownloaded);
		}

		// Hides every tag from the mod shown before. RefreshSteamState turns on the tags this mod
		// lists, so a Local mod shows none.
		foreach(KeyValuePair<string, GameObject> pair in tags)
		{
			pair.Value.SetActive(false);
		}

		bool isSteamMod = modInfo.ModSource == ModInfo.ModSourceEnum.SteamWorkshop;
		foreach (GameObject steamObject in SteamObjects)
		{
			steamObject.SetActive(isSteamMod);
		}

		// Only Steam items can be collections, which replace the status panel with the child list
		// and show the separate Unsubscribe button.
		bool isCollection = isSteamMod && modInfo.SteamInfo.IsCollection;
		if (isCollection)
		{
			StatusPanel.SetActive(false);
			CollectionPanel.SetActive(true);
			UnsubscribeButton.gameObject.SetActive(true);
			Localization.SetTerm("ModManager/label_collectionBy", ByText.gameObject);
			for (int i = 0; i < childItemEntries.Count; i++)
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

			// When children overflow the pool, the last entry gives its row to the "more" text.
			// With 20 children: 14 entries, the last is hidden, 13 are shown, and NUM_CHILD_ITEMS
			// = 20 - (14 - 1) = 7.
			if (modInfo.SteamInfo.ChildItems.Count > childItemEntries.Count)
			{
				childItemEntries[childItemEntries.Count - 1].gameObject.SetActive(false);
				int numHiddenChildItems = modInfo.SteamInfo.ChildItems.Count - (childItemEntries.Count - 1);
				MoreChildItemsText.gameObject.SetActive(true);
				Localization.SetParameter("NUM_CHILD_ITEMS", numHiddenChildItems.ToString(), MoreChildItemsText.gameObject);
			}
			else
			{
				MoreChildItemsText.gameObject.SetActive(false);
			}
		}
		else
		{
			StatusPanel.SetActive(true);
			CollectionPanel.SetActive(false);
			UnsubscribeButton.gameObject.SetActive(false);
			Localization.SetTerm("ModManager/label_by", ByText.gameObject);
		}

		isDirty = true;
		RefreshItemState();
	}

	/// <summary>
	/// Applies a downloaded preview only if its URL still matches the current mod. A late reply for
	/// a mod shown before is dropped.
	/// </summary>
	private void OnPreviewTextureDownloaded(Texture2D texture, string previewURL)
	{
		if (modInfo != null && previewURL == modInfo.PreviewTextureURL)
		{
			SteamWorkshopUtil.SetPreviewImagePreservingAspectRatio(PreviewImage, texture);
		}
	}

	/// <summary>
	/// RefreshItemState runs first so currentItemState is current when UpdateDownloadProgress
	/// checks the downloading flag.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		RefreshItemState();
		UpdateDownloadProgress();
	}

	protected bool HandleVoteUp()
	{
		DoVote(true);
		return false;
	}

	protected bool HandleVoteDown()
	{
		DoVote(false);
		return false;
	}

	/// <summary>
	/// Sends the vote for the current item. HandleVoteResult receives the result and the direction.
	/// </summary>
	protected void DoVote(bool up)
	{
		SteamWorkshopRequestManager.Instance.VoteItem(new PublishedFileId_t(modInfo.SteamInfo.PublishedFileID), up, HandleVoteResult);
	}

	/// <summary>
	/// Returns true as soon as one child item is not subscribed. With an empty child list it
	/// returns false.
	/// </summary>
	protected bool RequiresMoreChildSubscriptions()
	{
		bool requiresMoreSubscriptions = false;
		if (modInfo.SteamInfo.ChildItems.Count > 0)
		{
			foreach (SteamItem childItem in modInfo.SteamInfo.ChildItems)
			{
				EItemState itemState = (EItemState)SteamUGC.GetItemState(childItem.FileID);
				bool subscribed = (itemState & EItemState.k_EItemStateSubscribed) == EItemState.k_EItemStateSubscribed;
				if (!subscribed)
				{
					requiresMoreSubscriptions = true;
					break;
				}
			}
		}
		return requiresMoreSubscriptions;
	}

	/// <summary>
	/// Collections always subscribe all, because their Unsubscribe is a separate button. A single
	/// item toggles based on the cached currentItemState.
	/// </summary>
	protected bool HandleChangeSubscription()
	{
		EItemState myItemState = (EItemState)SteamUGC.GetItemState(new PublishedFileId_t(modInfo.SteamInfo.PublishedFileID));

		bool subscribed = (currentItemState & EItemState.k_EItemStateSubscribed) == EItemState.k_EItemStateSubscribed;
		if (subscribed && !modInfo.SteamInfo.IsCollection)
		{
			Unsubscribe();
		}
		else
		{
			Subscribe();
		}

		return false;
	}

	protected bool HandleUnsubscribe()
	{
		Unsubscribe();
		return false;
	}

	/// <summary>
	/// A collection subscribes to itself and all children in one bulk request. A single item with
	/// unsubscribed children opens the child-items popup instead. Otherwise only the item itself is
	/// subscribed.
	/// </summary>
	protected void Subscribe()
	{
		if (modInfo.SteamInfo.IsCollection)
		{
			List<PublishedFileId_t> fileIDs = new List<PublishedFileId_t>();
			fileIDs.Add(new PublishedFileId_t(modInfo.SteamInfo.PublishedFileID));
			fileIDs.AddRange(modInfo.SteamInfo.ChildItems.Select<SteamItem, PublishedFileId_t>((SteamItem x) => { return x.FileID; }));
			SteamWorkshopRequestManager.Instance.SubscribeAll(fileIDs.ToArray(), BulkSubscriptionChangeComplete);
		}
		else if (RequiresMoreChildSubscriptions())
		{
			ModManagerScreenManager.Instance.OpenSteamWorkshopChildItemsPopup(modInfo);
		}
		else
		{
			SteamWorkshopRequestManager.Instance.SubscribeToItem(new PublishedFileId_t(modInfo.SteamInfo.PublishedFileID), CheckRequestResult);
		}
	}

	/// <summary>
	/// Collections unsubscribe from the collection ID plus every child ID in one bulk request. A
	/// single item is unsubscribed alone.
	/// </summary>
	protected void Unsubscribe()
	{
		if (modInfo.SteamInfo.IsCollection)
		{
			List<PublishedFileId_t> fileIDs = new List<PublishedFileId_t>();
			fileIDs.Add(new PublishedFileId_t(modInfo.SteamInfo.PublishedFileID));
			fileIDs.AddRange(modInfo.SteamInfo.ChildItems.Select<SteamItem, PublishedFileId_t>((SteamItem x) => { return x.FileID; }));

			SteamWorkshopRequestManager.Instance.UnsubscribeAll(fileIDs.ToArray(), BulkSubscriptionChangeComplete);
		}
		else
		{
			SteamWorkshopRequestManager.Instance.UnsubscribeFromItem(new PublishedFileId_t(modInfo.SteamInfo.PublishedFileID), CheckRequestResult);
		}
	}

	/// <summary>
	/// Wraps the single result in a list so it can use the shared check. Single requests are
	/// checked strictly, while bulk changes use NOT_STRICT.
	/// </summary>
	protected void CheckRequestResult(EResult result)
	{
		List<EResult> results = new List<EResult>();
		results.Add(result);

		SteamWorkshopUtil.CheckEResults(results, SteamWorkshopUtil.CheckType.STRICT, SteamWorkshopUtil.ErrorScreen.SHOW_ERROR_SCREEN);
	}

	protected void BulkSubscriptionChangeComplete(List<EResult> results)
	{
		SteamWorkshopUtil.CheckEResults(results, SteamWorkshopUtil.CheckType.NOT_STRICT, SteamWorkshopUtil.ErrorScreen.SHOW_ERROR_SCREEN);
	}

	/// <summary>
	/// Requests the opposite of the current favorite state. HandleFavoriteResult marks the screen
	/// dirty on success so the button material updates.
	/// </summary>
	protected bool HandleFavorite()
	{
		bool favorite = !IsFavorited(new PublishedFileId_t(modInfo.SteamInfo.PublishedFileID));

		SteamWorkshopRequestManager.Instance.SetFavoriteItem(new PublishedFileId_t(modInfo.SteamInfo.PublishedFileID), favorite, HandleFavoriteResult);
		return false;
	}

	protected bool HandleOpenWorkshop()
	{
		// Opens the item's community file page in the Steam overlay, built from its published file
		// ID.
		SteamFriends.ActivateGameOverlayToWebPage("steam://url/CommunityFilePage/" + modInfo.SteamInfo.PublishedFileID);
		return false;
	}

	protected bool HandleBack()
	{
		ParentMenuManager.PopScreen(null);
		return false;
	}

	/// <summary>
	/// On success, the cached vote is updated before SetDirty, so the next redraw picks the new
	/// vote materials. Failures open the shared error screen.
	/// </summary>
	protected void HandleVoteResult(EResult result, bool votedUp)
	{
		if (result == EResult.k_EResultOK)
		{
			SteamWorkshopRequestManager.Instance.UpdateItemVote(new PublishedFileId_t(modInfo.SteamInfo.PublishedFileID), votedUp);
			SetDirty();
		}
		else
		{
			ModManagerScreenManager.Instance.OpenErrorScreen(SteamWorkshopUtil.ERROR_TERM, result);
		}
	}

	protected void HandleFavoriteResult(EResult result)
	{
		if (result == EResult.k_EResultOK)
		{
			SetDirty();
		}
		else
		{
			ModManagerScreenManager.Instance.OpenErrorScreen(SteamWorkshopUtil.ERROR_TERM, result);
		}
	}

	/// <summary>
	/// A successful details reply replaces the whole screen content through SetData. Errors open
	/// the error screen.
	/// </summary>
	protected void HandleSteamModDetails(EResult result, ModInfo info)
	{
		if (result == EResult.k_EResultOK)
		{
			SetData(info);
		}
		else
		{
			ModManagerScreenManager.Instance.OpenErrorScreen(SteamWorkshopUtil.ERROR_TERM, result);
		}
	}

	protected void SetDirty()
	{
		isDirty = true;
	}

	/// <summary>
	/// Local mods rewrite status and size text every frame. Steam mods go through
	/// RefreshSteamState, which skips the work when nothing has changed.
	/// </summary>
	protected void RefreshItemState()
	{
		switch (modInfo.ModSource)
		{
			case ModInfo.ModSourceEnum.Local:
				SetInstalledTextTermAndParams(modInfo);
				Util.SetTermForFileSize(FileSizeText.gameObject, (ulong)modInfo.FilesizeInBytes);
				break;
			case ModInfo.ModSourceEnum.SteamWorkshop:
				RefreshSteamState();
				break;
		}
	}

	protected void RefreshSteamState()
	{
		// Polled every Update. The body runs only when the state flags differ from the cached
		// value or isDirty is set, then clears isDirty.
		EItemState newItemState = (EItemState)SteamUGC.GetItemState(new PublishedFileId_t(modInfo.SteamInfo.PublishedFileID));
		if (isDirty || currentItemState != newItemState)
		{
			logger.InfoFormat("Item {0} state changed from {1} to {2}", modInfo.SteamInfo.PublishedFileID, currentItemState, newItemState);
			currentItemState = newItemState;
			// An empty author name is looked up by Steam user ID. RequestUserInformation returns
			// false when the name is already available, so it can be read at once. Otherwise the
			// text stays empty and the lookup is tried again the next time this block runs.
			if (string.IsNullOrEmpty(AuthorText.text))
			{
				bool waitingForCB = SteamFriends.RequestUserInformation(modInfo.SteamInfo.AuthorID, true);
				if (!waitingForCB)
				{
					string personaName = SteamFriends.GetFriendPersonaName(modInfo.SteamInfo.AuthorID);
					modInfo.Author = personaName;
					AuthorText.text = personaName;
				}
			}
			VoteUpCount.text = modInfo.SteamInfo.NumVotesUp.ToString();
			VoteDownCount.text = modInfo.SteamInfo.NumVotesDown.ToString();

			// Tags are split on commas. Only exact matches to keys built in Awake are shown.
			string[] myTags = modInfo.SteamInfo.Tags.Split(',');
			foreach(string tag in myTags)
			{
				if (tags.ContainsKey(tag))
				{
					tags[tag].SetActive(true);
				}
			}

			if ((currentItemState & EItemState.k_EItemStateInstalled) == EItemState.k_EItemStateInstalled)
			{
				// Of course we don't inherently know if this is actually disabled. For now
				// where we can, we're using it. Doesn't need to be perfect.
				SetInstalledTextTermAndParams(modInfo);
			}
			else if ((currentItemState & EItemState.k_EItemStateSubscribed) == EItemState.k_EItemStateSubscribed &&
				(currentItemState & EItemState.k_EItemStateInstalled) != EItemState.k_EItemStateInstalled)
			{
				Localization.SetTerm("ModManager/label_modStatusDownloadPending", StatusText.gameObject);
			}
			else
			{
				Localization.SetTerm("General/EMPTY", StatusText.gameObject);
			}
			Util.SetTermForFileSize(FileSizeText.gameObject, (ulong)modInfo.FilesizeInBytes);

			// The vote icon for the player's vote gets the solid material and the other keeps the
			// transparent one. Not voted leaves both transparent.
			switch (modInfo.SteamInfo.VoteStatus)
			{
				case SteamWorkshopInfo.VoteStatusEnum.NotVoted:
					VoteUpImage.material = VoteUpTransparentMaterial;
					VoteDownImage.material = VoteDownTransparentMaterial;
					break;
				case SteamWorkshopInfo.VoteStatusEnum.VotedUp:
					VoteUpImage.material = VoteUpMaterial;
					VoteDownImage.material = VoteDownTransparentMaterial;
					break;
				case SteamWorkshopInfo.VoteStatusEnum.VotedDown:
					VoteUpImage.material = VoteUpTransparentMaterial;
					VoteDownImage.material = VoteDownMaterial;
					break;
			}

			if (IsFavorited(new PublishedFileId_t(modInfo.SteamInfo.PublishedFileID)))
			{
				FavoriteButtonImage.material = FavoriteButtonMaterialFav;
			}
			else
			{
				FavoriteButtonImage.material = FavoriteButtonMaterialNotFav;
			}

			// Collections always read "subscribe all". Single items show unsubscribe or subscribe
			// from the cached subscribed flag, matching what HandleChangeSubscription will do.
			if (modInfo.SteamInfo.IsCollection)
			{
				Localization.SetTerm("ModManager/button_subscribeAll", SubscribeButtonText.gameObject);
			}
			else if ((currentItemState & EItemState.k_EItemStateSubscribed) == EItemState.k_EItemStateSubscribed)
			{
				Localization.SetTerm("ModManager/button_unsubscribe", SubscribeButtonText.gameObject);
			}
			else
			{
				Localization.SetTerm("ModManager/button_subscribe", SubscribeButtonText.gameObject);
			}

			isDirty = false;
		}
	}

	/// <summary>
	/// While the downloading flag is set, this overwrites the status and size text every frame with
	/// the progress. When the state changes, RefreshSteamState redraws them.
	/// </summary>
	protected void UpdateDownloadProgress()
	{
		if (modInfo.ModSource == ModInfo.ModSourceEnum.SteamWorkshop)
		{
			if ((currentItemState & EItemState.k_EItemStateDownloading) == EItemState.k_EItemStateDownloading)
			{
				ulong downloadedBytes;
				ulong totalBytes;
				SteamUGC.GetItemDownloadInfo(new PublishedFileId_t(modInfo.SteamInfo.PublishedFileID), out downloadedBytes, out totalBytes);

				Localization.SetTerm("ModManager/label_modStatusDownloading", StatusText.gameObject);
				Util.SetTermForDownloadProgress(FileSizeText.gameObject, downloadedBytes, totalBytes);
			}

			if (modInfo.SteamInfo.IsCollection)
			{
				// Only active entries within the child count refresh their subscription marks.
				// Entries hidden by SetData are skipped.
				for (int i = 0; i < childItemEntries.Count; i++)
				{
					if ((i < modInfo.SteamInfo.ChildItems.Count) && childItemEntries[i].gameObject.activeSelf)
					{
						childItemEntries[i].RefreshSubscribedStatus();
					}
				}
			}
		}
	}

	/// <summary>
	/// Adds the given seconds to midnight, 1 January 1970. The result has unspecified DateTimeKind.
	/// </summary>
	public static DateTime ConvertUnixTimeStamp(int unixTimeStamp)
	{
		var sTime = new DateTime(1970, 1, 1, 0, 0, 0);
		return sTime.AddSeconds(unixTimeStamp);
	}

	public static bool IsFavorited(PublishedFileId_t fileID)
	{
		return SteamWorkshopRequestManager.Instance.IsFavorited(fileID);
	}

	/// <summary>
	/// Picks the status text by whether the mod at FilePath is enabled. Both Local mods and
	/// installed Steam mods use it.
	/// </summary>
	protected void SetInstalledTextTermAndParams(ModInfo modInfo)
	{
		// Of course we don't inherently know if this is actually disabled. For now
		// where we can, we're using it. Doesn't need to be perfect.
		if (ModManager.Instance.IsModEnabled(modInfo.FilePath))
		{
			Localization.SetTerm("ModManager/label_modStatusInstalled", StatusText.gameObject);
			StatusText.color = Color.white;
		}
		else
		{
			Localization.SetTerm("ModManager/label_modStatusDisabled", StatusText.gameObject);
			// KTColor to SRGB for text.
			StatusText.color = new Color(235f/255f, 61f/255f, 31f/255f);
		}
	}
}
