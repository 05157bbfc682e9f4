
/*
 * Wire piece that marks its SnippableWire snipped on interaction and unsnipped on reset.
 */
using UnityEngine;

public class WireRhythmSubComponent : RhythmSubComponent
{
	protected override void HandleInteraction ()
	{
		GetComponent<SnippableWire>().Snipped = true;
	}

	protected override void HandleReset ()
	{
		GetComponent<SnippableWire>().Snipped = false;
	}
}
