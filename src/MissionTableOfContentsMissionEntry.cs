using Assets.Scripts.BombBinder;
using Assets.Scripts.Missions;
using Assets.Scripts.Progression;
using DarkTonic.MasterAudio;
using UnityEngine;

/// <summary>
/// A mission line in the binder's table of contents: its number in the section, its name, a check
/// once beaten and a lock while its section is locked. Selecting an unlocked mission opens its
/// detail page (or the tutorial page for a tutorial).
/// </summary>
public class MissionTableOfContentsMissionEntry : MissionTableOfContentsEntry
{
	public TMPro.TextMeshPro SubsectionText;
	public MissionIdentifierText EntryText;
	public GameObject CompletedCheck;
	public GameObject LockedIcon;

	[HideInInspector]
	public MissionTableOfContentsPage Parent;

	public string MissionID { get; protected set; }

	protected SectionMetaData section;

	/// <summary>
	/// Follows the section's unlock state, which the mission manager updates from progress.
	/// </summary>
	public bool IsUnlocked
	{
		get { return section == null || section.IsUnlocked; }
	}

	public bool IsCompleted
	{
		get { return ProgressionManager.Instance.HasBeatenMission(MissionID); }
	}

	public virtual void Awake()
	{
		this.Selectable = GetComponent<Selectable>();
		this.Selectable.OnInteract += OnSelect;
	}

	public void Setup(int sectionNum, int subSectionNum, string missionID, SectionMetaData section)
	{
		this.MissionID = missionID;
		this.section = section;

		Localization.SetParameter("SECTION_NUM", sectionNum.ToString(), SubsectionText.gameObject);
		Localization.SetParameter("SUBSECTION_NUM", subSectionNum.ToString(), SubsectionText.gameObject);
		Localization.SetTerm("BombBinder/SubsectionNumber", SubsectionText.gameObject);

		Mission mission = MissionManager.Instance.GetMission(missionID);
		EntryText.SetTerm(mission != null ? mission.DisplayNameTerm : missionID);

		RefreshCompletion();
	}

	public void RefreshCompletion()
	{
		if (CompletedCheck != null)
		{
			CompletedCheck.SetActive(IsCompleted);
		}
		if (LockedIcon != null)
		{
			LockedIcon.SetActive(!IsUnlocked);
		}
	}

	public override bool IsSelectable()
	{
		return true;
	}

	protected bool OnSelect()
	{
		if (!IsUnlocked)
		{
			MasterAudio.PlaySound3DAtTransformAndForget("strike", transform);
			return false;
		}

		Mission mission = MissionManager.Instance.GetMission(MissionID);
		BombBinder binder = Parent.PageManager.BombBinder;
		if (mission != null && mission.IsTutorial)
		{
			binder.ShowTutorialDetail(MissionID, this.Selectable);
		}
		else
		{
			binder.ShowMissionDetail(MissionID, this.Selectable);
		}
		return false;
	}
}
