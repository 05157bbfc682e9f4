/*
 * Builds one page of a binder table of contents and wires its navigation. PopulatePage creates one
 * section's entries from a given ID, stacking them downwards until the next would pass
 * MaxEntriesHeight, and reports through its outs where the following page begins. SetupSelectable
 * then lays those entries and the page buttons out as a selectable grid. The page buttons and
 * cancel hand off to PageManager, which must be set before they fire.
 */
using System.Collections.Generic;
using Assets.Scripts.BombBinder;
using TMPro;
using UnityEngine;

/// <summary>
/// One page of a binder table of contents: the section's title and as many entries of that section
/// as fit in MaxEntriesHeight, with previous and next buttons. A new section always starts a new
/// page.
/// </summary>
public class MissionTableOfContentsPage : MonoBehaviour
{
	public MissionTableOfContentsMissionEntry MissionEntryPrefab;
	public MissionTableOfContentsToCEntry ToCEntryPrefab;

	/// <summary>
	/// Entries are stacked downwards from here.
	/// </summary>
	public Transform EntryAnchor;
	public float MaxEntriesHeight = 0.2f;

	public TextMeshPro SectionTitle;

	public GameObject PreviousButton;
	public GameObject NextButton;

	[HideInInspector]
	public MissionTableOfContentsPageManager PageManager;

	public List<MissionTableOfContentsEntry> Entries { get; protected set; }

	public Selectable Selectable { get; protected set; }

	protected void Awake()
	{
		Selectable = GetComponent<Selectable>();
		// Only created when still null, so the lookups below can run before the first PopulatePage
		// without meeting a null list.
		if (Entries == null)
		{
			Entries = new List<MissionTableOfContentsEntry>();
		}

		PreviousButton.GetComponent<Selectable>().OnInteract += () =>
		{
			PageManager.ShowPreviousPage();
			return false;
		};
		NextButton.GetComponent<Selectable>().OnInteract += () =>
		{
			PageManager.ShowNextPage();
			return false;
		};
		Selectable.OnCancel += () =>
		{
			PageManager.HandlePageCancel();
			return true;
		};
	}

	/// <summary>
	/// Fills the page from section, starting at missionID. The outs tell where the next page starts;
	/// both are null after the last entry of the last section.
	/// </summary>
	public void PopulatePage(TableOfContentsMetaData tocData, SectionMetaData section, string missionID, bool isMissionList, out SectionMetaData nextSection, out string nextMissionID)
	{
		Entries = new List<MissionTableOfContentsEntry>();

		Localization.SetParameter("SECTION_NUM", section.SectionNum.ToString(), SectionTitle.gameObject);
		Localization.SetTerm(section.TitleTerm, SectionTitle.gameObject);

		Transform anchor = EntryAnchor != null ? EntryAnchor : transform;
		// IndexOf gives -1 for an ID that is not in the section, including null, and clamping to 0
		// then starts the page at the section's first entry.
		int index = Mathf.Max(0, section.MissionIDs.IndexOf(missionID));
		float height = 0f;
		while (index < section.MissionIDs.Count)
		{
			string id = section.MissionIDs[index];
			MissionTableOfContentsEntry entry = null;
			// Empty IDs, and ToC IDs that PageManager does not know, make no entry, but index
			// still advances past them.
			if (!string.IsNullOrEmpty(id))
			{
				entry = CreateEntry(tocData, section, index, id, isMissionList, anchor);
			}

			if (entry != null)
			{
				float entryHeight = entry.GetHeight();
				// An entry that would push the stack past MaxEntriesHeight ends the page. The
				// first entry is the exception and always stays, so each page makes progress. With
				// a limit of 0.2 and entries 0.08 tall, two fit and the third, reaching 0.24,
				// starts the next page.
				if (Entries.Count > 0 && height + entryHeight > MaxEntriesHeight)
				{
					// Destroy takes effect at the end of the frame, so the entry is deactivated
					// first to hide it at once.
					entry.gameObject.SetActive(false);
					Destroy(entry.gameObject);
					break;
				}
				entry.transform.localPosition = new Vector3(0f, -height, 0f);
				height += entryHeight;
				Entries.Add(entry);
			}
			index++;
		}

		if (index < section.MissionIDs.Count)
		{
			nextSection = section;
			nextMissionID = section.MissionIDs[index];
			NextButton.SetActive(true);
			return;
		}

		nextSection = null;
		nextMissionID = null;
		// Otherwise the next page opens the first later section that has any IDs. Sections with
		// null or empty lists are skipped, and when none are left both outs are null and Next is
		// hidden.
		for (int i = tocData.Sections.IndexOf(section) + 1; i < tocData.Sections.Count; i++)
		{
			SectionMetaData candidate = tocData.Sections[i];
			if (candidate.MissionIDs != null && candidate.MissionIDs.Count > 0)
			{
				nextSection = candidate;
				nextMissionID = candidate.MissionIDs[0];
				break;
			}
		}
		NextButton.SetActive(nextSection != null);
	}

	protected MissionTableOfContentsEntry CreateEntry(TableOfContentsMetaData tocData, SectionMetaData section, int index, string id, bool isMissionList, Transform anchor)
	{
		if (isMissionList)
		{
			MissionTableOfContentsMissionEntry missionEntry = Instantiate(MissionEntryPrefab, anchor, false);
			missionEntry.Parent = this;
			missionEntry.Setup(section.SectionNum, index + 1, id, section);
			return missionEntry;
		}

		MissionTableOfContents toc = PageManager.GetToC(id);
		if (toc == null)
		{
			logger.WarnFormat("Table of contents {0} lists the unknown table of contents {1}.", tocData.ID, id);
			return null;
		}
		MissionTableOfContentsToCEntry tocEntry = Instantiate(ToCEntryPrefab, anchor, false);
		tocEntry.Parent = this;
		tocEntry.Setup(section.SectionNum, index + 1, toc.MetaData.DisplayNameTerm, id);
		return tocEntry;
	}

	/// <summary>
	/// The page's grid: one row per selectable entry, then Previous and Next. Cancel leads back to
	/// parent.
	/// </summary>
	public void SetupSelectable(Selectable parent)
	{
		Selectable.Parent = parent;

		// Each entry is paired with a null so that, with rows of 2, it gets a row to itself. Three
		// entries give e0, null, e1, null, e2, null, then Previous and Next.
		List<Selectable> children = new List<Selectable>();
		foreach (MissionTableOfContentsEntry entry in Entries)
		{
			if (entry.IsSelectable() && entry.Selectable != null)
			{
				children.Add(entry.Selectable);
				children.Add(null);
			}
		}
		int entryCount = children.Count / 2;
		Selectable previous = PreviousButton.GetComponent<Selectable>();
		Selectable next = NextButton.GetComponent<Selectable>();
		children.Add(previous);
		children.Add(NextButton.activeSelf ? next : null);

		foreach (Selectable child in children)
		{
			if (child != null)
			{
				child.Parent = Selectable;
			}
		}

		Selectable.Children = children.ToArray();
		Selectable.ChildRowLength = 2;
		// The first entry is selected by default. With no entries it is Next, or Previous when
		// Next is hidden, so the two buttons alone give index 1 or 0.
		Selectable.DefaultSelectableIndex = entryCount > 0 ? 0 : (NextButton.activeSelf ? children.Count - 1 : children.Count - 2);
		Selectable.Init();
	}

	public void RefreshCompletionOfEntries()
	{
		foreach (MissionTableOfContentsEntry entry in Entries)
		{
			MissionTableOfContentsMissionEntry missionEntry = entry as MissionTableOfContentsMissionEntry;
			if (missionEntry != null)
			{
				missionEntry.RefreshCompletion();
			}
		}
	}

	public MissionTableOfContentsMissionEntry GetMissionEntry(string missionID)
	{
		foreach (MissionTableOfContentsEntry entry in Entries)
		{
			MissionTableOfContentsMissionEntry missionEntry = entry as MissionTableOfContentsMissionEntry;
			if (missionEntry != null && missionEntry.MissionID == missionID)
			{
				return missionEntry;
			}
		}
		return null;
	}

	public MissionTableOfContentsToCEntry GetToCEntry(string tocID)
	{
		foreach (MissionTableOfContentsEntry entry in Entries)
		{
			MissionTableOfContentsToCEntry tocEntry = entry as MissionTableOfContentsToCEntry;
			if (tocEntry != null && tocEntry.ToCID == tocID)
			{
				return tocEntry;
			}
		}
		return null;
	}

	protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(MissionTableOfContentsPage));
}
