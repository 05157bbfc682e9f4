using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// One letter column of the password module: the up and down buttons step through Options, and
/// Display shows the current letter.
/// </summary>
public class CharSpinner : MonoBehaviour, IButtonParent
{
	protected const int UP_INDEX = 0;
	protected const int DOWN_INDEX = 1;

	public TextMeshPro Display;

	public KeypadButton UpButton;

	public KeypadButton DownButton;

	public List<char> Options = new List<char>();

	protected int currentIndex;

	protected void Awake()
	{
		UpButton.ParentComponent = this;
		UpButton.ButtonIndex = UP_INDEX;
		DownButton.ParentComponent = this;
		DownButton.ButtonIndex = DOWN_INDEX;
	}

	public char GetCurrentChar()
	{
		return Options[currentIndex];
	}

	public void UpdateDisplay()
	{
		if (currentIndex >= Options.Count)
		{
			currentIndex = 0;
		}
		Display.text = Options.Count > 0 ? Options[currentIndex].ToString() : string.Empty;
	}

	/// <summary>
	/// Up shows the previous option and down the next, wrapping round at either end.
	/// </summary>
	public bool ButtonDown(int index)
	{
		if (Options.Count == 0)
		{
			return false;
		}
		int step = index == UP_INDEX ? -1 : 1;
		currentIndex = (currentIndex + step + Options.Count) % Options.Count;
		UpdateDisplay();
		return false;
	}

	public bool ButtonUp(int index)
	{
		return false;
	}

	/// <summary>
	/// Locked once the module is solved or the bomb has exploded.
	/// </summary>
	public bool IsLocked()
	{
		BombComponent component = GetComponentInParent<BombComponent>();
		return component != null && (component.IsSolved || (component.Bomb != null && component.Bomb.HasDetonated));
	}
}
