using System.Collections.Generic;
using Assets.Scripts.BombBinder;
using UnityEngine;

/// <summary>
/// One table of contents in the binder (the base game's, a mod's, or the top level listing the
/// others) with the pages built for it.
/// </summary>
public class MissionTableOfContents
{
	public string ToCID { get; protected set; }

	public TableOfContentsMetaData MetaData { get; protected set; }

	public List<MissionTableOfContentsPage> Pages { get; protected set; }

	public MissionTableOfContents()
	{
		ToCID = string.Empty;
		Pages = new List<MissionTableOfContentsPage>();
	}

	/// <summary>
	/// Builds the pages. A mission list holds missions; otherwise the sections list other ToCs.
	/// </summary>
	public void Init(MissionTableOfContentsPageManager pageManager, TableOfContentsMetaData metaData, Selectable parent, bool isMissionList)
	{
		MetaData = metaData;
		ToCID = metaData.ID ?? string.Empty;
		Pages = pageManager.CreatePages(metaData, parent, isMissionList);
	}

	public void ClearPages()
	{
		foreach (MissionTableOfContentsPage page in Pages)
		{
			if (page != null)
			{
				page.gameObject.SetActive(false);
				Object.Destroy(page.gameObject);
			}
		}
		Pages.Clear();
	}
}
