using System;
using UnityEngine;

/// <summary>
/// Mod kit: makes part of a mod object selectable and interactive. Children form a grid of
/// ChildRowLength columns that the player moves through. The game's ModSelectable, added beside
/// it when the mod loads, takes the layout and calls the mod's handlers.
/// </summary>
public class KMSelectable : MonoBehaviour
{
	public delegate bool OnInteractHandler();

	public delegate bool OnCancelHandler();

	public KMSelectable Parent;

	public KMSelectable[] Children = new KMSelectable[0];

	public int ChildRowLength = 1;

	public int DefaultSelectableIndex;

	public KMHighlightable Highlight;

	public bool IsPassThrough;

	public bool ForceSelectionHighlight;

	public bool ForceInteractionHighlight;

	public bool AllowSelectionWrapX;

	public bool AllowSelectionWrapY;

	/// <summary>
	/// Set by the mod; called when the player interacts. Returning false silences the click sound.
	/// </summary>
	public OnInteractHandler OnInteract;

	/// <summary>
	/// Set by the mod; called when the player backs out. Returning false keeps the selection here.
	/// </summary>
	public OnCancelHandler OnCancel;

	public Action OnInteractEnded;

	public Action OnSelect;

	public Action OnDeselect;

	public Action OnHighlight;

	public Action OnHighlightEnded;

	public Action OnFocus;

	public Action OnDefocus;

	public Action OnLeft;

	public Action OnRight;
}
