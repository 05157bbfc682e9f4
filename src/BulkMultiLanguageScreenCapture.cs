/*
 * Renders each child of ObjectsToCaptureParent on its own and saves one screenshot per child
 * through the capture helper, with the child's name as the file name. All children are hidden
 * first. Each one is then shown, captured and hidden in turn. At the end only the first child is
 * left visible.
 */
using Assets.Scripts.Logging;
using UnityEngine;

public class BulkMultiLanguageScreenCapture : MonoBehaviour
{
	[ContextMenu("Capture BombManualDotCom Images")]
	private void CaptureBombManualDotComImagesInAllLanguages()
	{
		LogMan.SetupInitialLogging();
		DefuseBotScreenshotCapture defuseBotScreenshotCapture = new DefuseBotScreenshotCapture();
		defuseBotScreenshotCapture.Initialize();
		for (int i = 0; i < this.ObjectsToCaptureParent.transform.childCount; i++)
		{
			this.ObjectsToCaptureParent.transform.GetChild(i).gameObject.SetActive(false);
		}
		Camera component = base.GetComponent<Camera>();
		for (int j = 0; j < this.ObjectsToCaptureParent.transform.childCount; j++)
		{
			GameObject gameObject = this.ObjectsToCaptureParent.transform.GetChild(j).gameObject;
			gameObject.SetActive(true);
			Rect pixelsView = new Rect(0f, 0f, 1f, 1f);
			string filename = string.Format("Screenshots/bombmanualdotcom/img/lang/LANG/{0}.png", gameObject.name);
			// The full-view rect and the camera's target texture size set the capture area, so the
			// camera must render into a texture.
			defuseBotScreenshotCapture.TakeCroppedScreenshotAllLanguages(pixelsView, filename, false, component.targetTexture.width, component.targetTexture.height);
			gameObject.SetActive(false);
		}
		this.ObjectsToCaptureParent.transform.GetChild(0).gameObject.SetActive(true);
	}

	public GameObject ObjectsToCaptureParent;
}
