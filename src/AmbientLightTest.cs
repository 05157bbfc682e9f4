/*
 * Lets a controller tune the scene's ambient light live: Action4 toggles the effect and captures
 * the current ambient colour as a base, and bumpers or triggers scale it while the result is
 * written to RenderSettings and shown as text.
 */
using InControl;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;

public class AmbientLightTest : MonoBehaviour
{
	protected bool thisIsEnabled;
	protected TextMeshPro text;
	protected Color baseColor = Color.white;
	protected float currentValue = 1.0f;
	protected Color currentColour
	{
		get { return baseColor * currentValue; }
	}

	#region Unity Lifecycle

	public void Awake()
	{
		text = GetComponent<TextMeshPro>();
	}

	public void Update()
	{
		if (InputManager.ActiveDevice != null && InputManager.ActiveDevice.Action4.WasPressed)
		{
			thisIsEnabled = !thisIsEnabled;
			if (thisIsEnabled)
			{
				baseColor = RenderSettings.ambientLight;
				currentValue = 1.0f;
			}
		}
		if (InputManager.ActiveDevice != null)
		{
			if (InputManager.ActiveDevice.RightBumper.IsPressed || InputManager.ActiveDevice.RightTrigger.IsPressed)
			{
				// This changes by 0.01 per frame while held, so the speed depends on frame rate;
				// it also changes while disabled, but enabling resets it to 1.
				currentValue += 0.01f;
			}
		}
		if (InputManager.ActiveDevice != null)
		{
			if (InputManager.ActiveDevice.LeftBumper.IsPressed || InputManager.ActiveDevice.LeftTrigger.IsPressed)
			{
				currentValue -= 0.01f;
			}
		}

		if (thisIsEnabled)
		{
			RenderSettings.ambientLight = currentColour;
			text.text = ((Color32)currentColour).ToString();
		}
	}

	#endregion
}
