/*
 * Menu screen offering two ways into the Workshop browser, single items or collections, plus a
 * back button. Awake wires the button handlers. SetupSelection hands keyboard/controller focus to
 * this screen, and ReleaseSelection takes it back. Both browse buttons open the same browser
 * screen. The collections button passes true.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using Assets.Scripts.Mods;
using Assets.Scripts.Mods.Screens;


/// <summary>
/// This screen lets the user switch between the various ways to download new mods from the workshop
/// </summary>
public class SteamWorkshopCategorySelectScreen : MenuScreen
{
	public Selectable BrowseItemsButton;
	public Selectable BrowseCollectionsButton;
	public Selectable BackButton;

	protected Selectable selectable;
	protected bool showSteamWorkshopButton;

	protected override void Awake()
	{
		base.Awake();
		this.selectable = this.GetComponent<Selectable>();

		BrowseItemsButton.OnInteract += HandleBrowseItems;
		BrowseCollectionsButton.OnInteract += HandleBrowseCollections;

		BackButton.OnInteract += HandleBack;

		// Cancel on any child Selectable, not only the back button, pops this screen.
		foreach (Selectable child in GetComponentsInChildren<Selectable>())
		{
			child.OnCancel += HandleBack;
		}
	}

	public override void SetupSelection()
	{
		base.SetupSelection();
		// This order (items, collections, back) becomes the navigation order of the root
		// Selectable before Init.
		List<Selectable> children = new List<Selectable>();
		children.Add(this.BrowseItemsButton);
		children.Add(this.BrowseCollectionsButton);
		children.Add(this.BackButton);

		this.selectable.Children = children.ToArray();
		this.selectable.Init();
		KTInputManager.Instance.RootSelectable = this.GetComponent<Selectable>();
		KTInputManager.Instance.SelectRootDefault();
	}



	public override void ReleaseSelection()
	{
        base.ReleaseSelection();
		// Clearing the root stops input from reaching this screen once it is no longer on top.
		KTInputManager.Instance.RootSelectable = null;

	}




	protected bool HandleBrowseItems()
	{
        logger.Info("HandleBrowseItems");
		ModManagerScreenManager.Instance.OpenSteamWorkshopBrowserScreen();
		return false;
	}

	protected bool HandleBrowseCollections()
	{
        logger.Info("HandleBrowseCollections");
		ModManagerScreenManager.Instance.OpenSteamWorkshopBrowserScreen(true);
		return false;
	}

	protected bool HandleBack()
	{
		ParentMenuManager.PopScreen();
		return false;
	}
}
