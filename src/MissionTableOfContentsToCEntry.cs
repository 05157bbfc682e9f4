/*
 * Table-of-contents entry that links to another list: selecting it asks the owning page's manager
 * to show the list named by ToCID. Setup fills in the localized section label and entry text and
 * stores the values so UpdateState can reapply them. It also sizes the highlight and the reported
 * height from the rendered line count.
 */
using UnityEngine;

public class MissionTableOfContentsToCEntry : MissionTableOfContentsEntry
{
	public TMPro.TextMeshPro SubsectionText;
	public TMPro.TextMeshPro EntryText;
	public string ToCID;
	public float BaseHeight;

	public Transform HighlightScale;
	public float[] HighlightYScales;

	[HideInInspector]
	public MissionTableOfContentsPage Parent;

	protected int section;
	protected int subSection;
	protected string term;

	/// <summary>
	/// Hooks selection so that interacting with the entry opens its list.
	/// </summary>
	public virtual void Awake()
	{
		this.Selectable = base.GetComponent<Selectable>();
		this.Selectable.OnInteract += OnSelect;
	}

	public void UpdateState()
	{
		// Reapplies the stored numbers and the stored term.
		this.Setup(section, subSection, this.term, ToCID);
	}

	public void Setup(int section, int subSection, string term, string tocID)
	{
		Localization.SetParameter("SECTION_NUM", section.ToString(), SubsectionText.gameObject);
		Localization.SetParameter("SUBSECTION_NUM", subSection.ToString(), SubsectionText.gameObject);
		Localization.SetTerm("BombBinder/SubsectionNumber", SubsectionText.gameObject);

		Localization.SetTerm(term, EntryText.gameObject);

		this.ToCID = tocID;

		this.section = section;
		this.subSection = subSection;
		this.term = term;

		EntryText.ForceMeshUpdate(); // Need to update the mesh so we can get the updated line count.
		int lineCount = EntryText.textInfo.lineCount;

		// The line count picks a highlight scale, clamped to the array. For example, 1 line uses
		// index 0, 5 lines with three scales use index 2, and 0 lines also uses index 0.
		int index = Mathf.Clamp(lineCount - 1, 0, this.HighlightYScales.Length - 1);

		Vector3 scale = this.HighlightScale.transform.localScale;
		scale.y = HighlightYScales[index];
		this.HighlightScale.transform.localScale = scale;
	}

	public override float GetHeight()
	{
		float height = this.BaseHeight;

		// After the first row the ToCs only differ by height at 2 rows and 3 rows.
		height += (EntryText.textInfo.lineCount - 1) * 0.013f;
		return height;
	}

	public override bool IsSelectable()
	{
		return true;
	}

	/// <summary>
	/// Parent must be set before any interaction, because the manager is reached through it.
	/// </summary>
	protected bool OnSelect()
	{
		this.Parent.PageManager.ShowToC(this.ToCID);

		return true;
	}
}
