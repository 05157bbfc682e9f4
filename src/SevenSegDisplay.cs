using TMPro;
using UnityEngine;

/// <summary>
/// A small segment readout of a whole number, zero-padded to NumDigits; blank while off.
/// </summary>
public class SevenSegDisplay : MonoBehaviour
{
	public TextMeshPro Text;

	public int NumDigits = 2;

	[SerializeField]
	private int displayValue;

	[SerializeField]
	private bool on = true;

	public int DisplayValue
	{
		get
		{
			return displayValue;
		}
		set
		{
			displayValue = value;
			Refresh();
		}
	}

	public bool On
	{
		get
		{
			return on;
		}
		set
		{
			on = value;
			Refresh();
		}
	}

	protected void Refresh()
	{
		Text.text = on ? Mathf.Max(displayValue, 0).ToString().PadLeft(NumDigits, '0') : string.Empty;
	}
}
