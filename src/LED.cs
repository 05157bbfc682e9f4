/*
 * Shows one of two child objects as an on or off light and records which one.
 */
using UnityEngine;

public class LED : MonoBehaviour
{
	public GameObject LEDOn;
	public GameObject LEDOff;

	public bool State { get; protected set; }

	public void SetState(bool isEnabled)
	{
		LEDOff.SetActive(!isEnabled);
		LEDOn.SetActive(isEnabled);
		State = isEnabled;
	}
}
