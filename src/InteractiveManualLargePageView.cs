/*
 * Displays manual pages at full size in one of two styles: a single page, or a left/right spread,
 * each with its own zoom and pan. Page navigation through ShowPage, NextPage, PreviousPage and the
 * selectable's left/right events picks the indices and hands them to SetPage, which binds the
 * parent manual's material and localization term. Zoom writes a pivot's scale and then re-clamps
 * the shared panOffset through Pan, which moves the panned transform and, in single view,
 * remembers the offset for each page. SetParentManual must run before anything that shows a page
 * or resets, because page counts and pan memory come from it. Resolution changes can force the
 * spread back to single view.
 */
using InControl;
using UnityEngine;
using log4net;
using Assets.Scripts.Platform;

public class InteractiveManualLargePageView : MonoBehaviour
{
	public enum PageViewStyleEnum
	{
		Single,
		SideBySide
	}

	/// <summary>
	/// When true, any SideBySide zoom above MIN_ZOOM decays back toward it in Update once zoom
	/// input stops, so MaxSideBySideZoom acts as a temporary zoom.
	/// </summary>
	public bool SnapBackSideBySideZoom = true;
	[Tooltip("The scaling factor (speed) at which the zoom will return to default after letting go when attempting to zoom in SideBySide view")]
	public float ZoomSnapScale = 15.0f;

	public float MaxSideBySideZoom = 1.13f;
	public float DefaultSinglePageZoom = 1.3f;

	//page rendering elements for SideBySide view
	public Renderer PageLeft;
	public Renderer PageRight;
	public GameObject PageLeftPivot;
	public GameObject PageRightPivot;
	/// <summary>
	/// Resting localPosition of SideBySidePivot, captured in Awake; Pan and PanToTopOfPage use its
	/// negation as the top-of-page offset and the lower pan bound.
	/// </summary>
	protected Vector3 sideBySidePivotOffset;

	//SideBySide state variables
	protected int currentPageLeftIndex;
	/// <summary>
	/// Always currentPageLeftIndex + 1; the left index is kept even by ShowPage and moves in steps
	/// of 2.
	/// </summary>
	protected int currentPageRightIndex;

	//page rendering elements for Single view
	public Renderer PageSingle;
	public GameObject PageSingleScalePivot;
	protected int currentPageSingleIndex;
	/// <summary>
	/// Resting localPosition of PageSingleScalePivot, captured in Awake and used the same way as
	/// sideBySidePivotOffset for Single view.
	/// </summary>
	protected Vector3 pageSinglePivotOffset;

	public Selectable ParentSelectable;
	public Selectable Selectable;

	/// <summary>
	/// Static, so it applies to every instance; while false, Pan zeroes the x offset after
	/// clamping.
	/// </summary>
	public static bool AllowHorizontalPanning = false;

	protected static ILog logger = LogManager.GetLogger(typeof(InteractiveManualLargePageView));

	/// <summary>
	/// Set by Zoom and cleared by the next Update, so the SideBySide snap-back skips one step after
	/// each zoom input rather than undoing it.
	/// </summary>
	protected bool justZoomed;

	//pivot for zooming in SideBySide view
	public GameObject SideBySidePivot;

	public GameObject SideBySidePanning;

	protected InteractiveManual parentManual;

	protected PageViewStyleEnum currentPageViewStyle;
	public bool IsSideBySideViewSupported { get; protected set; }

	protected readonly float MIN_ZOOM = 1.0f;
	protected AbstractPlatformUtil abstractPlatformUtil;

	protected float singlePageZoom;
	protected float sideBySideZoom;

	/// <summary>
	/// One offset shared by both styles; Pan clamps it against the bounds of whichever style is
	/// current.
	/// </summary>
	protected Vector2 panOffset;

	/// <summary>
	/// One remembered Single-view offset per page, sized in SetParentManual; Vector2.zero means
	/// nothing is remembered, so an offset of exactly zero reads as unset.
	/// </summary>
	protected Vector2[] pagePanMemory;

	protected void Awake()
	{
		//ey up make sure this class is INITIIIIIITED
		ParentSelectable.Init();
		Selectable.Init();

		//events for selectable
		Selectable.OnLeft += PreviousPage;
		Selectable.OnRight += NextPage;

		//initialize state variables
		currentPageLeftIndex = 0;
		currentPageRightIndex = 1;
		currentPageSingleIndex = 0;

		singlePageZoom = DefaultSinglePageZoom;
		sideBySideZoom = MIN_ZOOM;

		pageSinglePivotOffset = PageSingleScalePivot.transform.localPosition;
		// Rest positions are captured before any pan moves content; later code treats them as
		// fixed.
		sideBySidePivotOffset = SideBySidePivot.transform.localPosition;

		//event handling
		{
			AbstractPlatformUtil.Instance.OnResolutionChange += OnResolutionChange;	////Handle changing to fullscreen
			abstractPlatformUtil = AbstractPlatformUtil.Instance;

			// If parentManual is still null here, only the flag is set and the help overlay is not
			// updated.
			UpdateIsSideBySideViewSupported(Screen.width, Screen.height);
		}
	}

	public void Start()
	{
		//force an update to properly display the page, do we need to do something to make sure we are in the proper state?
		int temp = currentPageSingleIndex;
		SetCurrentPageViewStyle(PageViewStyleEnum.Single);
		ShowPage(temp);

		ApplyZoom();
	}

	public void Reset()
	{
		//reinitialize state variables
		currentPageLeftIndex = 0;
		currentPageRightIndex = 1;
		currentPageSingleIndex = 0;

		singlePageZoom = DefaultSinglePageZoom;
		sideBySideZoom = MIN_ZOOM;

		// The style is reset before panning so PanToTopOfPage uses the Single pivot offset; that
		// pan also writes the current page's memory slot, which the loop below then clears.
		SetCurrentPageViewStyle(PageViewStyleEnum.Single);

		PanToTopOfPage();

		for(int p = 0; p < pagePanMemory.Length; p++)
		{
			pagePanMemory[p] = Vector2.zero;
		}

		ApplyZoom();
	}

	protected void OnDestroy()
	{
		if (abstractPlatformUtil != null)
		{
			abstractPlatformUtil.OnResolutionChange -= OnResolutionChange;
		}
	}

	protected void Update()
	{
		switch (currentPageViewStyle)
		{
			case PageViewStyleEnum.Single:
				break;
			case PageViewStyleEnum.SideBySide:
				if (SnapBackSideBySideZoom && sideBySideZoom != MIN_ZOOM)
				{
					if (justZoomed)
					{
						justZoomed = false;
					}
					else
					{
						// Exponential decay: each frame removes distance × ZoomSnapScale ×
						// deltaTime. For example, zoom 1.13 at 60 fps with scale 15 loses 0.13 ×
						// 15 / 60 ≈ 0.0325 and drops to 1.0975. Below 0.0001 it snaps exactly to
						// MIN_ZOOM, so the != check can stop.
						float distanceToSnapBack = Mathf.Abs(sideBySideZoom - MIN_ZOOM);
						if (distanceToSnapBack < 0.0001f)
						{
							sideBySideZoom = MIN_ZOOM;
						}
						else
						{
							sideBySideZoom = Mathf.Max(MIN_ZOOM, sideBySideZoom - (distanceToSnapBack * ZoomSnapScale * Time.deltaTime));
						}
						ApplyZoom();
					}
				}
				break;
		}
	}

	public int GetPrimaryPageIndex()
	{
		switch (currentPageViewStyle)
		{
			case PageViewStyleEnum.Single:
				return currentPageSingleIndex;
			case PageViewStyleEnum.SideBySide:
				// The left page of the spread, which is always even.
				return currentPageLeftIndex;
			default:
				logger.Error("Unimplemented case: " + currentPageViewStyle);
				return 0;
		}
	}

	protected void OnResolutionChange(int newScreenWidth, int newScreenHeight, bool fullScreen)
	{
		UpdatePageStyle(newScreenWidth, newScreenHeight);
	}

	protected void UpdatePageStyle(int screenWidth, int screenHeight)
	{
		UpdateIsSideBySideViewSupported(screenWidth, screenHeight);
		if (currentPageViewStyle == PageViewStyleEnum.SideBySide && !IsSideBySideViewSupported)
		{
			SetCurrentPageViewStyle(PageViewStyleEnum.Single);
		}
	}

	public bool UpdateIsSideBySideViewSupported(int screenWidth, int screenHeight)
	{
		// Supported only when wider than 3:2. For example, 1920×1080 (1.78) is supported and
		// 1024×768 (1.33) is not. A zero or negative height skips the ratio test and reports
		// supported.
		IsSideBySideViewSupported = !((screenHeight > 0) && (((float)screenWidth) / screenHeight <= 1.5f));
		if (parentManual != null)
		{
			parentManual.HelpOverlay.SetTwoPageViewObjects(IsSideBySideViewSupported);
		}

		return IsSideBySideViewSupported;
	}

	public void SetCurrentPageViewStyle(PageViewStyleEnum style)
	{
		logger.InfoFormat("Switching to {0}", style);

		currentPageViewStyle = style;

		//toggle potential view elements
		SideBySidePanning.gameObject.SetActive(false);
		PageSingle.gameObject.SetActive(false);

		// Indices carry across styles: entering Single shows the spread's left page, and entering
		// SideBySide shows the single page, which ShowPage rounds down to an even left index.
		switch (style)
		{
			case PageViewStyleEnum.Single:
				PageSingle.gameObject.SetActive(true);
				ShowPage(currentPageLeftIndex);
				break;
			case PageViewStyleEnum.SideBySide:
				SideBySidePanning.gameObject.SetActive(true);
				ShowPage(currentPageSingleIndex);
				//dismiss the help panel when switching
				parentManual.HelpHUD.Hide();
				break;
		}
	}

	public void SetParentManual(InteractiveManual manual)
	{
		parentManual = manual;
		// Pan memory has one slot per page term; setting a new manual discards earlier offsets.
		pagePanMemory = new Vector2[parentManual.ManualPageTextureTerms.Count];
	}

	protected void SetPage(Renderer pageRenderer, int index)
	{
		// Out-of-range indices hide the renderer instead of failing, which is how an odd final
		// page leaves the right side of the spread blank.
		if (index < 0 || index >= parentManual.ManualPageTextureTerms.Count)
		{
			pageRenderer.enabled = false;
		}
		else
		{
			pageRenderer.enabled = true;

			pageRenderer.sharedMaterial = parentManual.ManualPageMaterials[index];
			Localization.SetTerm( parentManual.ManualPageTextureTerms[index], pageRenderer.gameObject );
		}

		//if we just switched a page, try to apply the pan
		if (currentPageViewStyle == PageViewStyleEnum.Single)
		{
			PanToRememberedOffset();
		}
	}

	public void ShowPage(int index)
	{
		// Out-of-range requests land on the first or last page.
		int clampedIndex = Mathf.Clamp(index, 0, parentManual.ManualPageTextureTerms.Count - 1);

		switch (currentPageViewStyle)
		{
			case PageViewStyleEnum.Single:
				//     left
				// [1 2 3 4 5 . .]
				//        !
				currentPageSingleIndex = clampedIndex;
				SetPage(PageSingle, currentPageSingleIndex);
				break;
			case PageViewStyleEnum.SideBySide:
				// change the index of given page if it is on the left side of the page
				// set even index pages for left user
				int x = clampedIndex - (clampedIndex % 2);
				//     old                 new
				// [1 2 3 4 5 . .] or [1 2 3 4 5 . .]
				//      !                  !
				currentPageLeftIndex = x;
				currentPageRightIndex = currentPageLeftIndex + 1;
				// draw index and index + 1
				SetPage(PageLeft, currentPageLeftIndex);
				SetPage(PageRight, currentPageRightIndex);
				break;
		}

		//Force a selection onto our ParentSelectable
		parentManual.SelectableManager.Select(ParentSelectable, false);
	}

	///-------///
	/// PAGES ///
	///-------///

	public void NextPage()
	{
		switch (currentPageViewStyle)
		{
			case PageViewStyleEnum.Single:
				if (currentPageSingleIndex < parentManual.ManualPageTextureTerms.Count - 1)
				{
					currentPageSingleIndex++;
					SetPage(PageSingle, currentPageSingleIndex);
				}
				break;
			case PageViewStyleEnum.SideBySide:
				// Advances only while the next left page exists; with Count 5 and left 2, 4 ≤ 4
				// allows a last spread of page 4 plus a hidden page 5.
				if (currentPageLeftIndex + 2 <= parentManual.ManualPageTextureTerms.Count - 1)
				{
					// shift both index's right by 2
					currentPageLeftIndex = currentPageLeftIndex + 2;
					currentPageRightIndex = currentPageRightIndex + 2;
					// draw index and index + 1
					SetPage(PageLeft, currentPageLeftIndex);
					SetPage(PageRight, currentPageRightIndex);
				}
				break;
		}
	}

	public void PreviousPage()
	{
		switch (currentPageViewStyle)
		{
			case PageViewStyleEnum.Single:
				if (currentPageSingleIndex > 0)
				{
					currentPageSingleIndex--;
					SetPage(PageSingle, currentPageSingleIndex);
				}
				break;
			case PageViewStyleEnum.SideBySide:
				if (currentPageLeftIndex > 0)
				{
					// shift both index's left by 2
					currentPageLeftIndex = currentPageLeftIndex - 2;
					currentPageRightIndex = currentPageRightIndex - 2;
					// draw index and index + 1
					SetPage(PageLeft, currentPageLeftIndex);
					SetPage(PageRight, currentPageRightIndex);
				}
				break;
		}
	}

	public bool SwitchToGridView()
	{
		parentManual.ChangeView(InteractiveManual.ViewEnum.GridView);

		return false;
	}

	///-----///
	/// ZOOM ///
	///-----///

	public void Zoom(float zoomDelta)
	{
		switch (currentPageViewStyle)
		{
			case PageViewStyleEnum.Single:
				// The Single zoom upper bound depends on the current screen aspect, e.g. (1920 /
				// 1080) ÷ 0.77246 ≈ 2.30.
				singlePageZoom = Mathf.Clamp(singlePageZoom + zoomDelta, MIN_ZOOM, CalculateMaxSinglePageZoom());
				ApplyZoom();
				break;
			case PageViewStyleEnum.SideBySide:
				sideBySideZoom = Mathf.Clamp(sideBySideZoom + zoomDelta, MIN_ZOOM, CalculateMaxSideBySideZoom());
				ApplyZoom();
				break;
		}

		// Set after either branch so the next Update skips one snap-back step.
		justZoomed = true;
	}

	protected float CalculateMaxSinglePageZoom()
	{
		//width percentage of the Single page
		float percentWidth = 0.77246094f;
		return ((float)Screen.width / Screen.height) / percentWidth;
	}

	protected float CalculateMaxSideBySideZoom()
	{
		return MaxSideBySideZoom;
	}

	private void ApplyZoom()
	{
		switch (currentPageViewStyle)
		{
			case PageViewStyleEnum.Single:
				PageSingleScalePivot.transform.localScale = new Vector3(singlePageZoom, singlePageZoom, singlePageZoom);
				// Pan bounds depend on zoom, so the offset is re-clamped after every scale change.
				EnforcePanLimits();
				break;
			case PageViewStyleEnum.SideBySide:
				SideBySidePivot.transform.localScale = new Vector3(sideBySideZoom, sideBySideZoom, sideBySideZoom);
				EnforcePanLimits();
				break;
		}
	}

	///-----//
	/// PAN //
	///-----//

	protected void EnforcePanLimits()
	{
		//enforces limits on our current panOffset
		Pan(Vector2.zero);
	}

	public void Pan(Vector2 delta)
	{
		switch (currentPageViewStyle)
		{
			case PageViewStyleEnum.Single:
				{
					//we need to ensure that if we zoom in on the page and start panning that we don't go out of bounds
					//calculate minimum needed
					Vector2 min = new Vector2(-pageSinglePivotOffset.x, -pageSinglePivotOffset.y);
					//calculate maximum needed
					Vector3 max = new Vector2(0.0f, (-pageSinglePivotOffset.y + ((singlePageZoom - 1.0f) / 2.0f)) / singlePageZoom);
					panOffset = new Vector2(Mathf.Clamp(panOffset.x + delta.x, min.x, max.x), Mathf.Clamp(panOffset.y + delta.y, min.y, max.y));
					//if horizontal panning is not allowed, then force the offset's x component back to zero
					if (!AllowHorizontalPanning)
					{
						panOffset.x = 0;
					}
					ApplyPan();
					break;
				}
			case PageViewStyleEnum.SideBySide:
				{
					/////ENFORCE PAN BOUNDS
					Vector2 min = new Vector2(-sideBySidePivotOffset.x, -sideBySidePivotOffset.y);
					Vector3 max = new Vector2(0.0f, (-sideBySidePivotOffset.y + ((sideBySideZoom - 1.0f) / 2.0f)) / sideBySideZoom);

					panOffset = new Vector2(Mathf.Clamp(panOffset.x + delta.x, min.x, max.x), Mathf.Clamp(panOffset.y + delta.y, min.y, max.y));

					//if horizontal panning is not allowed, then force the offset's x component back to zero
					if (!AllowHorizontalPanning)
					{
						panOffset.x = 0;
					}
					ApplyPan();
					break;
				}
		}
	}

	private void ApplyPan()
	{
		switch (currentPageViewStyle)
		{
			case PageViewStyleEnum.Single:
				PageSingle.transform.localPosition = panOffset;
				// Only Single view records offsets, and every applied pan overwrites the current
				// page's slot.
				pagePanMemory[currentPageSingleIndex] = panOffset;
				break;
			case PageViewStyleEnum.SideBySide:
				SideBySidePanning.transform.localPosition = panOffset;
				break;
		}
	}

	public void PanToTopOfPage()
	{
		switch (currentPageViewStyle)
		{
			case PageViewStyleEnum.Single:
				// Negating the pivot offset gives the lower clamp bound used in Pan, which is the
				// top of the page.
				panOffset = new Vector2(-pageSinglePivotOffset.x, -pageSinglePivotOffset.y);
				break;
			case PageViewStyleEnum.SideBySide:
				panOffset = new Vector2(-sideBySidePivotOffset.x, -sideBySidePivotOffset.y);
				break;
		}

		ApplyPan();
	}

	public void PanToRememberedOffset()
	{
		Vector2 savedOffset = pagePanMemory[currentPageSingleIndex];

		// A zero slot means the page was never panned or was cleared by Reset, so it starts at the
		// top.
		if (savedOffset == Vector2.zero)
		{
			PanToTopOfPage();
		}
		else
		{
			panOffset = savedOffset;
			// The saved offset is re-clamped because zoom may have changed since it was stored.
			EnforcePanLimits();
		}
	}

	public void ToggleSideBySideView()
	{
		switch (currentPageViewStyle)
		{
			case PageViewStyleEnum.Single:
				// Entering the spread needs a wide enough screen; leaving it is always allowed.
				if (IsSideBySideViewSupported)
				{
					SetCurrentPageViewStyle(PageViewStyleEnum.SideBySide);
				}
				break;
			case PageViewStyleEnum.SideBySide:
				SetCurrentPageViewStyle(PageViewStyleEnum.Single);
				break;
		}
	}
}
