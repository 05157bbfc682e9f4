/*
 * Copies highlight scale and outline amount from the KMHighlightable proxy before base Awake runs.
 */
using UnityEngine;

public class ModHighlightable : Highlightable
{
	protected override void Awake()
	{
		KMHighlightable proxyHighlightable = GetComponent<KMHighlightable>();

		HighlightScale = proxyHighlightable.HighlightScale;
		OutlineAmount = proxyHighlightable.OutlineAmount;
		

		base.Awake ();

	}
}
