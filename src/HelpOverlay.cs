/*
 * Toggles two opposing groups of help objects: two-page view against single view, and gamepad
 * against keyboard. Each call turns one array on and the other off.
 */
using UnityEngine;

public class HelpOverlay : MonoBehaviour
{
	public void SetTwoPageViewObjects(bool show)
	{
		// Objects for the two-page view take the given state and the others take the opposite.
		foreach (GameObject gameObject in this.TwoPageViewObjectsStandalone)
		{
			gameObject.SetActive(show);
		}
		foreach (GameObject gameObject in this.NoTwoPageViewObjectsStandalone)
		{
			gameObject.SetActive(!show);
		}
	}

	public void ShowGamepadObjects(bool show)
	{
		foreach (GameObject gameObject in this.GamepadObjectsStandalone)
		{
			gameObject.SetActive(show);
		}
		foreach (GameObject gameObject in this.KeyboardStandalone)
		{
			gameObject.SetActive(!show);
		}
	}

	public GameObject[] TwoPageViewObjectsStandalone;

	public GameObject[] NoTwoPageViewObjectsStandalone;

	public GameObject[] KeyboardStandalone;

	public GameObject[] GamepadObjectsStandalone;
}
