/*
 * Coordinates the manual's thumbnail grid and its large-page view, keeping one of them shown and
 * handing the current page across on each switch. It also opens and closes the help overlay and
 * hides the help HUD while the loading overlay is up. Both views get their back-reference in
 * Awake, before they are activated.
 */
using System.Collections.Generic;
using Assets.Scripts.Menu.Animations;
using UnityEngine;

public class InteractiveManual : MonoBehaviour
{
	public enum ViewEnum
	{
		GridView,
		LargePages
	}

	public InteractiveManualGridView GridView;

	public InteractiveManualLargePageView LargePageView;

	public List<Material> ManualPageMaterials;

	public List<string> ManualPageTextureTerms;

	public HelpOverlay HelpOverlay;

	public HelpHUD HelpHUD;

	public SelectableManager SelectableManager;

	public InteractiveManual.ViewEnum CurrentView { get; protected set; }

	protected void Awake()
	{
		// Parents are set before the views are activated. A view whose object starts inactive runs
		// its own Awake on activation, and the grid's Awake reads this manual's page materials and
		// terms.
		this.GridView.SetParentManual(this);
		this.LargePageView.SetParentManual(this);
		this.LargePageView.gameObject.SetActive(true);
		this.GridView.gameObject.SetActive(true);
		this.HelpOverlay.gameObject.SetActive(false);
		// The two-page help hints follow whether the large-page view supports side-by-side pages.
		this.HelpOverlay.SetTwoPageViewObjects(this.LargePageView.IsSideBySideViewSupported);
	}

	protected void Start()
	{
		this.ChangeView(InteractiveManual.ViewEnum.GridView);
		// These subscriptions are removed in OnDestroy.
		LoadingOverlay.Instance.OnLoadingOverlayEnabled += this.OnLoadingOverlayEnabled;
		LoadingOverlay.Instance.OnLoadingOverlayDisabled += this.OnLoadingOverlayDisabled;
	}

	protected void OnDestroy()
	{
		LoadingOverlay.Instance.OnLoadingOverlayEnabled -= this.OnLoadingOverlayEnabled;
		LoadingOverlay.Instance.OnLoadingOverlayDisabled -= this.OnLoadingOverlayDisabled;
	}

	public void Reset()
	{
		this.GridView.Reset();
		this.LargePageView.Reset();
		this.HelpOverlay.gameObject.SetActive(false);
		this.ChangeView(InteractiveManual.ViewEnum.GridView);
	}

	public void ChangeView(InteractiveManual.ViewEnum view)
	{
		this.CurrentView = view;
		// Only the two listed views do anything; any other value just records CurrentView.
		switch (this.CurrentView)
		{
		case InteractiveManual.ViewEnum.GridView:
			this.ShowGridView();
			break;
		case InteractiveManual.ViewEnum.LargePages:
			this.ShowLargeManualPages();
			break;
		}
	}

	protected void ShowGridView()
	{
		this.LargePageView.gameObject.SetActive(false);
		this.GridView.gameObject.SetActive(true);
		// The grid selects the large view's primary page, the reverse of ShowLargeManualPages,
		// which opens the grid's CurrentPageIndex.
		this.GridView.SelectThumbnail(this.LargePageView.GetPrimaryPageIndex());
		MenuAnimationHelper.CancelAndAnimateIn(this.GridView.gameObject, null);
	}

	protected void ShowLargeManualPages()
	{
		this.GridView.gameObject.SetActive(false);
		this.LargePageView.gameObject.SetActive(true);
		this.LargePageView.ShowPage(this.GridView.CurrentPageIndex);
		this.LargePageView.PanToRememberedOffset();
		MenuAnimationHelper.CancelAndAnimateIn(this.LargePageView.gameObject, null);
	}

	public void ToggleHelpOverlay()
	{
		this.HelpHUD.Hide();
		// Pending animations are completed first, so activeSelf shows the settled state before the
		// branch chooses between open and close.
		MenuAnimationHelper.CancelAndCompleteAnimations(this.HelpOverlay.gameObject);
		if (!this.IsHelpOverlayEnabled())
		{
			this.HelpOverlay.gameObject.SetActive(true);
			MenuAnimationHelper.CancelAndAnimateIn(this.HelpOverlay.gameObject, null);
		}
		else
		{
			// The overlay is deactivated only in the completion callback, so IsHelpOverlayEnabled
			// stays true while it animates out.
			MenuAnimationHelper.CancelAndAnimateOut(this.HelpOverlay.gameObject, delegate
			{
				this.HelpOverlay.gameObject.SetActive(false);
			});
		}
	}

	public bool IsHelpOverlayEnabled()
	{
		// activeSelf reads the object's own flag and ignores whether its parents are active.
		return this.HelpOverlay.gameObject.activeSelf;
	}

	protected void OnLoadingOverlayEnabled()
	{
		this.HelpHUD.gameObject.SetActive(false);
	}

	protected void OnLoadingOverlayDisabled()
	{
		this.HelpHUD.gameObject.SetActive(true);
	}
}
