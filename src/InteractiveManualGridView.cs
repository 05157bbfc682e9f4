/*
 * Builds one thumbnail per manual page and arranges them in a scrolling grid that can be navigated
 * through the Selectable children of this object. Awake creates the thumbnails from the parent
 * manual's page lists, so SetParentManual must run first. Layout places the thumbnails in rows of
 * 5 or 6, depending on aspect ratio, and rebuilds the grid's child array. It runs again on
 * resolution changes and when mods are enabled. SetCurrentRow scrolls the container so the
 * selected row stays inside the two visible rows.
 */
using System;
using System.Collections.Generic;
using Events;
using Assets.Scripts.Platform;
using TMPro;
using UnityEngine;

public class InteractiveManualGridView : MonoBehaviour
{
	/// <summary>
	/// A named group of page indices. Layout starts each section on a new row.
	/// </summary>
	protected struct Section
	{
		public string Name;

		public List<int> PageIndices;
	}

	public ManualPageThumbnail ThumbnailPrefab;

	public TextMeshPro PageNameLabel;

	public GameObject ThumbnailsParent;

	public List<string> PageNameTerms;

	public GameObject ModManualWarning;

	public Selectable ModManualButton;

	protected InteractiveManual parentManual;

	protected int currentTopRow;

	protected GameObject thumbnailsContainer;

	protected List<ManualPageThumbnail> thumbnails;

	protected List<InteractiveManualGridView.Section> sections;

	protected AbstractPlatformUtil abstractPlatformUtil;

	protected float HORZ_SPACING = 0.225f;

	protected float VERT_SPACING = 0.264f;

	protected int ROWS_VISIBLE_AT_ONE_TIME = 2;

	protected int PAGES_PER_ROW_WIDE_ASPECT_RATIO = 6;

	protected int PAGES_PER_ROW_NARROW_ASPECT_RATIO = 5;

	public int CurrentPageIndex { get; protected set; }

	private void Awake()
	{
		this.thumbnailsContainer = new GameObject("Thumbnails Container");
		this.thumbnailsContainer.transform.parent = this.ThumbnailsParent.transform;
		this.thumbnailsContainer.transform.localPosition = Vector3.zero;
		// The single section lists every page in order, so thumbnail i shows page i.
		// SelectThumbnail depends on this when it indexes thumbnails by page index.
		this.sections = this.CreateOneSection();
		this.thumbnails = new List<ManualPageThumbnail>();
		Selectable gridSelectable = base.GetComponent<Selectable>();
		foreach (InteractiveManualGridView.Section section in this.sections)
		{
			for (int i = 0; i < section.PageIndices.Count; i++)
			{
				int pageIndex = section.PageIndices[i];
				// PageNameTerms, ManualPageMaterials and ManualPageTextureTerms are indexed by the
				// same page index. The two manual lists must be at least as long as PageNameTerms.
				ManualPageThumbnail manualPageThumbnail = this.CreateThumbnail(this.PageNameTerms[pageIndex], pageIndex, this.parentManual.ManualPageMaterials[pageIndex], this.parentManual.ManualPageTextureTerms[pageIndex]);
				this.thumbnails.Add(manualPageThumbnail);
				Selectable thumbnailSelectable = manualPageThumbnail.GetComponent<Selectable>();
				// Each thumbnail's Selectable is parented to the grid's Selectable, and its
				// interact, select and deselect events go to the thumbnail.
				thumbnailSelectable.Parent = gridSelectable;
				thumbnailSelectable.OnInteract += manualPageThumbnail.OnInteract;
				thumbnailSelectable.OnSelect += manualPageThumbnail.OnSelect;
				thumbnailSelectable.OnDeselect += manualPageThumbnail.OnDeselect;
			}
		}
		GameEvents.OnModsEnabled += this.ModsEnabled;
		this.ModManualButton.OnInteract += this.ShowModManualFolder;
		AbstractPlatformUtil.Instance.OnResolutionChange += this.OnResolutionChange;
		// The instance is cached so OnDestroy can unsubscribe only if this line was reached.
		this.abstractPlatformUtil = AbstractPlatformUtil.Instance;
	}

	private void Start()
	{
		this.Layout(this.UseWideLayout(Screen.width, Screen.height));
	}

	public void Reset()
	{
		// Going to row 0 scrolls back to the top only if the grid had scrolled down.
		this.SetCurrentRow(0);
		base.GetComponent<Selectable>().Init();
		foreach (ManualPageThumbnail manualPageThumbnail in this.thumbnails)
		{
			manualPageThumbnail.Reset();
		}
	}

	protected void OnDestroy()
	{
		if (this.abstractPlatformUtil != null)
		{
			this.abstractPlatformUtil.OnResolutionChange -= this.OnResolutionChange;
		}
		GameEvents.OnModsEnabled -= this.ModsEnabled;
	}

	protected void OnResolutionChange(int newScreenWidth, int newScreenHeight, bool fullScreen)
	{
		this.Layout(this.UseWideLayout(newScreenWidth, newScreenHeight));
	}

	protected void ModsEnabled(bool enabled)
	{
		this.Layout(this.UseWideLayout(Screen.width, Screen.height));
	}

	protected bool UseWideLayout(int screenWidth, int screenHeight)
	{
		// A ratio above 1.5 uses the wide layout. A height of zero or less also counts as wide,
		// which avoids dividing by zero. For example, 1920x1080 (1.78) gives 6 per row, while
		// 1024x768 (1.33) and exactly 1.5 give 5.
		return screenHeight <= 0 || (float)screenWidth / (float)screenHeight > 1.5f;
	}

	protected void Layout(bool useWideLayout)
	{
		bool modsEnabled = ModManager.Instance.AreModsEnabled();
		this.ModManualWarning.SetActive(modsEnabled);
		int pagesPerRow = useWideLayout ? this.PAGES_PER_ROW_WIDE_ASPECT_RATIO : this.PAGES_PER_ROW_NARROW_ASPECT_RATIO;
		int rowCount = 0;
		foreach (InteractiveManualGridView.Section section in this.sections)
		{
			// Each section rounds up on its own. For example, 23 pages at 6 per row gives
			// ceil(3.83) = 4 rows.
			rowCount += Mathf.CeilToInt((float)section.PageIndices.Count / (float)pagesPerRow);
		}
		Selectable gridSelectable = base.GetComponent<Selectable>();
		// Sized to whole rows, plus one extra row for the mod button when mods are enabled.
		// Unfilled slots stay null. For example, 23 pages at 6 per row with mods gives 24 + 6 = 30
		// slots.
		gridSelectable.Children = new Selectable[rowCount * pagesPerRow + (modsEnabled ? pagesPerRow : 0)];
		gridSelectable.ChildRowLength = pagesPerRow;
		// Centres the row on x = 0. At 6 per row this is (-3 + 0.5) * 0.225 = -0.5625, and at 5
		// per row it is -0.45.
		float rowStartX = (-(float)pagesPerRow / 2f + 0.5f) * this.HORZ_SPACING;
		Vector3 thumbnailPosition = new Vector3(rowStartX, 0.225f, 0f);
		int column = 0;
		int row = 0;
		int thumbnailIndex = 0;
		foreach (InteractiveManualGridView.Section section in this.sections)
		{
			for (int i = 0; i < section.PageIndices.Count; i++)
			{
				ManualPageThumbnail manualPageThumbnail = this.thumbnails[thumbnailIndex];
				manualPageThumbnail.SetLocalPosition(thumbnailPosition);
				manualPageThumbnail.RowIndex = row;
				Selectable thumbnailSelectable = manualPageThumbnail.GetComponent<Selectable>();
				// The slot index mirrors the grid position, so navigation by ChildRowLength moves
				// between neighbouring thumbnails.
				gridSelectable.Children[row * pagesPerRow + column] = thumbnailSelectable;
				thumbnailPosition += new Vector3(this.HORZ_SPACING, 0f, 0f);
				column++;
				// After pagesPerRow thumbnails, the next one wraps to the start of a lower row.
				if (column % pagesPerRow == 0)
				{
					thumbnailPosition = new Vector3(rowStartX, thumbnailPosition.y - this.VERT_SPACING, 0f);
					column = 0;
					row++;
				}
				thumbnailIndex++;
			}
			// Moves down after each section so the next section does not share a row with it.
			thumbnailPosition = new Vector3(rowStartX, thumbnailPosition.y - this.VERT_SPACING, 0f);
			column = 0;
			row++;
		}
		if (modsEnabled)
		{
			// The mod button goes in the second-to-last slot of the extra row, e.g. index 28 of
			// 30, which is column 4 at 6 per row.
			gridSelectable.Children[gridSelectable.Children.Length - 2] = this.ModManualButton;
		}
		// Init runs after Children and ChildRowLength are both set.
		gridSelectable.Init();
	}

	protected List<InteractiveManualGridView.Section> CreateDividedSections()
	{
		return new List<InteractiveManualGridView.Section>
		{
			new InteractiveManualGridView.Section
			{
				Name = "Introduction",
				PageIndices = new List<int>
				{
					0,
					1,
					2
				}
			},
            new InteractiveManualGridView.Section
			{
				Name = "Modules",
				PageIndices = new List<int>
				{
					3,
					4,
					5,
					6,
					7,
					8,
					9,
					10,
					11,
					12,
					13,
					14,
					15
				}
			},
            new InteractiveManualGridView.Section
			{
				Name = "Needy Modules",
				PageIndices = new List<int>
				{
					16,
					17,
					18,
					19
				}
			},
            new InteractiveManualGridView.Section
			{
				Name = "Appendix",
				PageIndices = new List<int>
				{
					20,
					21,
					22
				}
			}
		};
	}

	protected List<InteractiveManualGridView.Section> CreateOneSection()
	{
		InteractiveManualGridView.Section section = new InteractiveManualGridView.Section
		{
			Name = "Manual",
			PageIndices = new List<int>()
		};
		// One index per entry in PageNameTerms, from 0 to Count - 1.
		for (int i = 0; i < this.PageNameTerms.Count; i++)
		{
			section.PageIndices.Add(i);
		}
		return new List<InteractiveManualGridView.Section>
		{
			section
		};
	}

	public void SetParentManual(InteractiveManual manual)
	{
		this.parentManual = manual;
	}

	public ManualPageThumbnail CreateThumbnail(string pageName, int pageIndex, Material material, string textureTerm)
	{
		ManualPageThumbnail manualPageThumbnail = UnityEngine.Object.Instantiate<ManualPageThumbnail>(this.ThumbnailPrefab, Vector3.zero, Quaternion.identity);
		// Thumbnails are children of the container, so moving the container in SetCurrentRow
		// scrolls all of them together.
		manualPageThumbnail.transform.parent = this.thumbnailsContainer.transform;
		manualPageThumbnail.DisplayText = pageName;
		manualPageThumbnail.name = "Thumbnail (" + pageName + ")";
		manualPageThumbnail.Index = pageIndex;
		manualPageThumbnail.SetMaterial(material);
		manualPageThumbnail.SetGridViewParent(this);
		Localization.SetTerm(textureTerm, manualPageThumbnail.gameObject);
		return manualPageThumbnail;
	}

	public bool SwitchToLargeManualPageView()
	{
		// Switching goes through the parent, so its CurrentView and the page hand-off stay
		// consistent.
		this.parentManual.ChangeView(InteractiveManual.ViewEnum.LargePages);
		return false;
	}

	public void SelectThumbnail(int pageIndex)
	{
		// Out-of-range indices are clamped. With 23 pages, -1 becomes 0 and 30 becomes 22.
		pageIndex = Mathf.Clamp(pageIndex, 0, this.PageNameTerms.Count - 1);
		this.parentManual.SelectableManager.Select(this.thumbnails[pageIndex].GetComponent<Selectable>(), false);
	}

	public void SetCurrentSelection(int pageIndex)
	{
		// An out-of-range index clears the label and resets the current page to 0.
		if (pageIndex >= 0 && pageIndex < this.PageNameTerms.Count)
		{
			Localization.SetTerm(this.PageNameTerms[pageIndex], this.PageNameLabel.gameObject);
			this.CurrentPageIndex = pageIndex;
		}
		else
		{
			this.PageNameLabel.text = string.Empty;
			this.CurrentPageIndex = 0;
		}
	}

	public void SetCurrentRow(int desiredRow)
	{
		bool shouldScroll = false;
		// The window shows rows currentTopRow to currentTopRow + 1. For example, with top 0 a
		// request for row 2 sets top to 1, and with top 1 a request for row 0 sets top to 0.
		if (desiredRow < this.currentTopRow)
		{
			this.currentTopRow = desiredRow;
			shouldScroll = true;
		}
		else if (this.currentTopRow + this.ROWS_VISIBLE_AT_ONE_TIME - 1 < desiredRow)
		{
			this.currentTopRow = desiredRow - (this.ROWS_VISIBLE_AT_ONE_TIME - 1);
			shouldScroll = true;
		}
		if (shouldScroll)
		{
			// Rows are laid out at decreasing y, so raising the container by top row times 0.264
			// brings that row to the first visible position.
			float containerY = (float)this.currentTopRow * this.VERT_SPACING;
			// Any running tween is cancelled so quick row changes do not fight over the
			// container's position.
			LeanTween.cancel(this.thumbnailsContainer);
			LeanTween.moveLocalY(this.thumbnailsContainer, containerY, 0.12f);
		}
	}

	protected bool ShowModManualFolder()
	{
		// Bound to the mod manual button's interact event in Awake.
		ModManagerHoldable.OpenModManualFolder();
		return false;
	}
}
