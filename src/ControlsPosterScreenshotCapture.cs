/*
 * Editor tool, run from the context menu, that renders a controls poster mockup once per controls
 * type and saves each image in every language through DefuseBotScreenshotCapture. For each type
 * the mockup is switched, then one of three presets sets the camera height, orthographic size and
 * a new render texture of a preset size. The capture reads its output size from that texture. A
 * preview object in the scene displays the render texture, scaled to match its size.
 */
using Assets.Scripts.Logging;
using System;
using UnityEngine;

public class ControlsPosterScreenshotCapture : MonoBehaviour
{
	public GameObject Preview;

    private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ControlsPosterScreenshotCapture));

    [ContextMenu("Capture BombManualDotCom Images")]
	private void CaptureBombManualDotComImagesInAllLanguages()
	{
		// Logging is set up before the capture helper is created and initialized.
		LogMan.SetupInitialLogging();
		DefuseBotScreenshotCapture defuseBotScreenshotCapture = new DefuseBotScreenshotCapture();
		defuseBotScreenshotCapture.Initialize();
		Camera captureCamera = base.GetComponent<Camera>();
		ControlsPosterMockup controlsPosterMockup = UnityEngine.Object.FindObjectOfType<ControlsPosterMockup>();
		// Every declared value of ControlsMockEnum is captured. Any value not named in the switch
		// gets the normal 500x500 preset.
		ControlsMockEnum[] mockTypes = (ControlsMockEnum[])Enum.GetValues(typeof(ControlsMockEnum));
		for (int i = 0; i < mockTypes.Length; i++)
		{
			ControlsMockEnum controlsMockEnum = mockTypes[i];
			controlsPosterMockup.ChangeControlsMockType(controlsMockEnum);
			switch (controlsMockEnum)
			{
			case ControlsMockEnum.PS4Gamepad:
				this.SetPS4();
				break;
			case ControlsMockEnum.XboxOneGamepad:
				this.SetTall();
				break;
			default:
				this.SetNormal();
				break;
			}
			// The crop rectangle covers the whole image in normalized 0 to 1 coordinates.
			Rect cropRect = new Rect(0f, 0f, 1f, 1f);
			// The enum value's name fills the file name, e.g. Controls-PS4Gamepad.png.
			string screenshotPath = string.Format("Screenshots/bombmanualdotcom/img/lang/LANG/Controls-{0}.png", controlsMockEnum);
			// Width and height come from the render texture the preset just created, so the preset
			// call above must run first.
			defuseBotScreenshotCapture.TakeCroppedScreenshotAllLanguages(cropRect, screenshotPath, false, captureCamera.targetTexture.width, captureCamera.targetTexture.height);
		}
	}

    private void SetSize(int width, int height)
	{
		Camera captureCamera = base.GetComponent<Camera>();
		captureCamera.targetTexture = new RenderTexture(width, height, 0);
		// Scaled at 300 pixels per unit: 500x500 gives 1.67x1.67, 550x700 gives about 1.83x2.33.
		this.Preview.transform.localScale = new Vector3((float)width / 300f, (float)height / 300f);
		this.Preview.name = string.Format("Preview-{0}x{1}", width, height);
		// sharedMaterial is the material asset itself, so every renderer that uses it shows this
		// texture.
		this.Preview.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = captureCamera.targetTexture;
	}

    [ContextMenu("Preview Normal")]
	private void SetNormal()
	{
		Camera captureCamera = base.GetComponent<Camera>();
		// Only the height changes; x and z keep their current values.
		captureCamera.transform.position = new Vector3(captureCamera.transform.position.x, 0.096f, captureCamera.transform.position.z);
		captureCamera.orthographicSize = 0.33f;
		this.SetSize(500, 500);
	}

    [ContextMenu("Preview Tall")]
	private void SetTall()
	{
		Camera captureCamera = base.GetComponent<Camera>();
		captureCamera.transform.position = new Vector3(captureCamera.transform.position.x, 0.096f, captureCamera.transform.position.z);
		captureCamera.orthographicSize = 0.33f;
		this.SetSize(550, 700);
	}

    [ContextMenu("Preview PS4")]
	private void SetPS4()
	{
		Camera captureCamera = base.GetComponent<Camera>();
		// The PS4 preset uses a larger orthographic size and a lower camera height than the other
		// two. SetSize does not touch the position, so setting it afterwards gives the same
		// result.
		captureCamera.orthographicSize = 0.48f;
		this.SetSize(480, 700);
		captureCamera.transform.position = new Vector3(captureCamera.transform.position.x, -0.022f, captureCamera.transform.position.z);
	}
}
