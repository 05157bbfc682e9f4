/*
 * Menu row with minus and plus buttons around a label and value. It fills two grid cells and has a
 * fixed height of 0.045.
 */
using System.Collections.Generic;

using TMPro;

using UnityEngine;

public class MenuEntryPlusMinus : MenuEntry
{
	public MenuEntry MinusEntry;
	public TextMeshPro Label;
	public TextMeshPro Value;
	public MenuEntry PlusEntry;
	public override int GetSelectableCount()
	{
		return 2;
	}

	public override List<Selectable> GetSelectables()
	{
		List<Selectable> list = new List<Selectable>();
		list.Add(MinusEntry);
		list.Add(PlusEntry);
		return list;
	}

	public override float GetHeight()
	{
		return 0.045f;
	}
}
