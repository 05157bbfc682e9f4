using UnityEngine;

/// <summary>
/// Mod kit: the outline shown on a mod object when it is selected. The game's ModHighlightable,
/// added beside it when the mod loads, takes these values.
/// </summary>
public class KMHighlightable : MonoBehaviour
{
	public Vector3 HighlightScale = Vector3.zero;

	public float OutlineAmount;
}
