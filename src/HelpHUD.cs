/*
 * Shows a help HUD that hides itself once it has been visible for VisibleTime seconds, and
 * switches its hints between gamepad and keyboard objects.
 */
using UnityEngine;

public class HelpHUD : MonoBehaviour
{
	protected void Awake()
	{
		this.isHidden = false;
	}

	protected void Update()
	{
		if (!this.isHidden)
		{
			// Time counts only while shown. Nothing here resets timeShown.
			this.timeShown += Time.deltaTime;
			if (this.timeShown > this.VisibleTime)
			{
				this.Hide();
			}
		}
	}

	public void ShowGamepadObjects(bool show)
	{
		// Gamepad objects take the given state and keyboard objects take the opposite, so only one
		// set is active.
		foreach (GameObject gameObject in this.GamepadObjectsSandalone)
		{
			gameObject.SetActive(show);
		}
		foreach (GameObject gameObject in this.KeyboardSandalone)
		{
			gameObject.SetActive(!show);
		}
	}

	public void Hide()
	{
		// The guard makes repeated Hide calls, from the timer or from outside, start the out
		// animation only once.
		if (!this.isHidden)
		{
			this.isHidden = true;
			this.AnimateOut.AnimateOut(null);
		}
	}

	public GameObject[] KeyboardSandalone;

	public GameObject[] GamepadObjectsSandalone;

	public MenuAnimateOutLocalPosition AnimateOut;

	private bool isHidden;

	private float timeShown;

	public float VisibleTime = 10f;
}
