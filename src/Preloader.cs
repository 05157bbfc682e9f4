using System.Collections;
using Assets.Scripts.Logging;
using Assets.Scripts.Platform;
using BombGame;
using UnityEngine;

/// <summary>
/// Preloader script.
/// </summary>
public class Preloader : MonoBehaviour
{
	public static Preloader Instance = null;

	public GameObject TitleLogo;
	public VRTransformOverride ArtOffsetOverride;

	/// <summary>
	/// Static, so it survives reloads of this scene. Platform init and settings loading therefore
	/// run only once per process.
	/// </summary>
	protected static bool hasDoneFirstLoad = false;

	/// <summary>
	/// Called when the Preloader is loaded.
	/// </summary>
	public void Awake()
	{
		Instance = this;
		// Keeps the game updating while its window has no focus.
		Application.runInBackground = true;

		EnsureValidScreenResolution();
		StartCoroutine(RenderFirstFrame());
	}

	/// <summary>
	/// Makes sure that the device resolution is valid if the device resolution is
	/// invalid run will "crash" when running in windowed mode on low ratio screens.
	/// The game will not render anything at all in this situation.
	/// </summary>
	private static void EnsureValidScreenResolution()
	{
		Debug.Log(string.Format("Resolution requested: {0}x{1}", Screen.width, Screen.height));
		bool useFallback = false;
		// Zero or negative sizes, or a ratio below MIN_ASPECT_RATIO, trigger the fallback. The
		// ratio uses float division, so 1080x1920 gives 0.5625 rather than 0.
		if(Screen.width <= 0 || Screen.height <= 0)
		{
			Debug.LogWarning(string.Format("Invalid resolution ratio {0}x{1}, using fallback resolution.", Screen.width, Screen.height));
			useFallback = true;
		}
		else if (((float)Screen.width / (float)Screen.height) < Constants.MIN_ASPECT_RATIO)
		{
			Debug.LogWarning(string.Format("Resolution ratio is < {0}, using fallback resolution.", Constants.MIN_ASPECT_RATIO));
			useFallback = true;
		}

		if(useFallback)
		{
			Debug.Log(string.Format("Setting resolutions to fallback: {0}x{1}", Constants.STANDALONE_FALLBACK_RESOLUTION.width, Constants.STANDALONE_FALLBACK_RESOLUTION.height));
			// Keeps the current full-screen flag; only the width and height change.
			Screen.SetResolution(
				Constants.STANDALONE_FALLBACK_RESOLUTION.width,
				Constants.STANDALONE_FALLBACK_RESOLUTION.height,
				Screen.fullScreen);
		}
	}

	/// <summary>
	/// Render the first frame.
	/// </summary>
	protected IEnumerator RenderFirstFrame()
	{
		// Logging needs early setup
		LogMan.SetupInitialLogging();

		if (!hasDoneFirstLoad)
		{
			// Need to wait to load player settings if needed by the platform
			if (AbstractPlatformUtil.Instance.LoadPlayerSettingsAndProgressionImmediately())
			{
				// When the platform asks for it, settings and progression must finish loading
				// before Initialize runs.
				yield return StartCoroutine(LoadingManager.DoLoadPlayerSettingsAndProgression());
			}

			// Initialize platform dependencies for potential platform-specific loading
			Debug.Log("Initializing platform...");
			AbstractPlatformUtil.Instance.Initialize();

			ArtOffsetOverride.Reset();
		}

		AbstractPlatformUtil.Instance.SetHardwareLevelsLoading();
		AbstractPlatformUtil.Instance.PlayerController.SetPosition(Vector3.zero, true);

		InstantiateInputManager();

		// Lets the first frame render before the title scene starts loading.
		yield return new WaitForEndOfFrame();

		// The title scene is then loaded additively, so this scene stays loaded.
		hasDoneFirstLoad = true;

		// Load the next scene
		UnityEngine.SceneManagement.SceneManager.LoadScene("titleScene", UnityEngine.SceneManagement.LoadSceneMode.Additive);
	}

	protected void InstantiateInputManager()
	{
	    // Reuses an existing input manager across reloads; RootSelectable is cleared either way.
	    if (KTInputManager.Instance == null)
	    {
	        Instantiate(Resources.Load<GameObject>("All/Prefabs/KTInputManager"));
	    }

	    KTInputManager.Instance.RootSelectable = null;
	}
}
