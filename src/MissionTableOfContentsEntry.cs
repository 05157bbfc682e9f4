using UnityEngine;

/// <summary>
/// One line of a binder table of contents page. The page stacks its entries downwards by their
/// heights; only selectable entries join the page's selectable grid.
/// </summary>
public class MissionTableOfContentsEntry : MonoBehaviour
{
	/// <summary>
	/// Line height in local units.
	/// </summary>
	public float Height = 0.013f;

	public Selectable Selectable { get; set; }

	public virtual float GetHeight()
	{
		return Height;
	}

	public virtual bool IsSelectable()
	{
		return false;
	}
}
