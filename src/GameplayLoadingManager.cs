/*
 * Runs a loading scene that fades in from black, loads the gameplay scene through the platform
 * scene loader, then fades out and finishes the load. Start flattens the lighting to black and
 * starts the fade-in, whose callback launches the LoadScene coroutine to poll the loader each
 * frame. Once loading is done, any button, left mouse click, menu hotkey or touchpad tap continues
 * early; otherwise the coroutine waits out MinTotalLoadTime. Every path ends in LoadGameplayScene,
 * whose isFinishingLoad flag lets only the first caller start the fade-out. The fade's callback
 * then completes the scene load.
 */
using System.Collections;
using Assets.Scripts.Platform;
using UnityEngine;

public class GameplayLoadingManager : MonoBehaviour
{
	public string SceneName = "gameplayScene";
	public float FadeInTime = 1f;
	public float MinTotalLoadTime = 5;
	public float FadeOutTime = 2;

	protected bool listenForContinue;
	protected bool isFinishingLoad;

	public void Start()
	{
		RenderSettings.ambientIntensity = 1;
		RenderSettings.ambientLight = Color.black;
		RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
		RenderSettings.skybox = null;
		RenderSettings.fog = false;
		Camera.main.backgroundColor = Color.black;
		ScreenFaderUtil.StateChangeFader.FadeIn(Color.black, FadeInTime, false, FadeInComplete);
	}

	protected void FadeInComplete()
	{
		StartCoroutine(LoadScene());
	}

	protected IEnumerator LoadScene()
	{
		// wait until the fading is complete before loading the scene.
		yield return 0;

		// Measured after the fade-in, so FadeInTime does not count toward MinTotalLoadTime.
		float startTime = Time.realtimeSinceStartup;

		AbstractPlatformUtil.Instance.GetSceneLoader().StartSceneLoad(SceneName);

		while (!AbstractPlatformUtil.Instance.GetSceneLoader().IsLoadComplete())
		{
			yield return 0;
		}

		LoadingOverlay.Instance.Disable();

		listenForContinue = true;
		if (KTInputManager.Instance.TouchpadControls != null)
		{
			KTInputManager.Instance.TouchpadControls.OnTapDown += HandleContinueTap;
		}

		// Make sure we always wait @MinTotalLoadTime seconds since our fade in message
		// gives time for the system to startup
		float loadTime = Time.realtimeSinceStartup - startTime;
		// Example: a 2 s load with MinTotalLoadTime 5 waits 3 s more, while a 7 s load leaves a
		// negative remainder and no wait.
		float timeLeft = MinTotalLoadTime - loadTime;
		if (timeLeft > 0)
		{
			yield return new WaitForSeconds(timeLeft);
		}

		LoadGameplayScene();
	}

	protected void HandleContinueTap()
	{
		LoadGameplayScene();
	}

	public void Update()
	{
		if (listenForContinue)
		{
			if (KTInputManager.CurrentDevice.AnyButton.WasPressed || Input.GetMouseButtonDown(0) || KTInputManager.Instance.MenuHotkeyDown())
			{
				LoadGameplayScene();
			}
		}
	}

	public bool LoadGameplayScene()
	{
		if (!isFinishingLoad)
		{
			isFinishingLoad = true;
			// Stops Update and the tap handler from calling again, and the coroutine's later call
			// falls through the flag.
			listenForContinue = false;
			if (KTInputManager.Instance.TouchpadControls != null)
			{
				KTInputManager.Instance.TouchpadControls.OnTapDown -= HandleContinueTap;
			}

			LoadingOverlay.Instance.Enable();
			ScreenFaderUtil.StateChangeFader.FadeToBlack(FadeOutTime, true, OnFadeComplete);
		}
		return false;
	}

	protected void OnFadeComplete()
	{
		AbstractPlatformUtil.Instance.GetSceneLoader().FinishSceneLoad();
	}
}
