/*
 * Boot sequence for a test run that starts the game's managers in a fixed order and then loads the
 * main scene. Awake enables mods and corrects the screen resolution, then starts InitializeGame,
 * which starts each manager and waits frame by frame for its Initialized flag before the next.
 * After loading mods and forcing the mission, LoadScene waits for the platform, pads the time out
 * to MinTotalLoadTime, and creates the input, audio and music objects. LoadMainScene then fades
 * the music and the screen, and the fade callback recenters the VR camera and loads SceneName.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using Assets.Scripts.Stats;
using Assets.Scripts.Settings;
using Assets.Scripts.Services;
using Assets.Scripts.Input;
using Assets.Scripts.Platform;
using InControl;
using Assets.Scripts.Logging;
using log4net;
using BombGame;
using static ScreenFaderUtil;
using Assets.Scripts.VR;
using Assets.Scripts;
using Assets.Scripts.Tournaments;

public class BrisanixTestLoadingManager : MonoBehaviour
{

	/// <summary>
	/// Stays null until LoadScene assigns it, and it logs under the LoadingManager type rather than
	/// this class.
	/// </summary>
	protected static ILog logger;
	protected AsyncOperation loadAsyncOperation;

	public ControlType ControlType;
	/// <summary>
	/// Counted from the start of LoadScene, not from Awake: if the platform finishes in 1.5 s,
	/// LoadScene waits another 3.5 s.
	/// </summary>
	public float MinTotalLoadTime = 5.0f;
	public string SceneName = "mainScene";
	public float FadeOutTime = 2.0f;
	public string MissionToLoad = "firsttime";
	/// <summary>
	/// This is the screen fade, while FadeOutTime is the music fade; the scene loads when the
	/// screen fade ends, so with the defaults the music is a quarter of the way through its fade.
	/// </summary>
	public float QuickFadeOutTime = 0.5f;

	#region Unity Lifecycle

	public void Awake()
	{
		ModManager.Instance.EnableMods();
		Application.runInBackground = true;
		EnsureValidScreenResolution();
		StartCoroutine(InitializeGame());
	}

	private static void EnsureValidScreenResolution()
	{
		Debug.Log($"Resolution requested: {Screen.width}x{Screen.height}");
		bool resChangeRequired = false;
		// Checked before the ratio, because a zero height would give an infinite or NaN ratio, and
		// neither compares as less than the minimum.
		if(Screen.width <= 0 || Screen.height <= 0)
		{
			Debug.LogWarning($"Invalid resolution ratio {Screen.width}x{Screen.height}, using fallback resolution.");
			resChangeRequired = true;
		}
		else if ((float)Screen.width / (float)Screen.height < Constants.MIN_ASPECT_RATIO)
		{
			Debug.LogWarning($"Resolution ratio is < {Constants.MIN_ASPECT_RATIO}, using fallback resolution.");
			resChangeRequired = true;
		}

		if (resChangeRequired)
		{
			Debug.Log($"Setting resolutions to fallback: {Constants.STANDALONE_FALLBACK_RESOLUTION.width}x{Constants.STANDALONE_FALLBACK_RESOLUTION.height}");
			// Keeps the current fullscreen mode and changes only the size.
			Screen.SetResolution(Constants.STANDALONE_FALLBACK_RESOLUTION.width, Constants.STANDALONE_FALLBACK_RESOLUTION.height, Screen.fullScreen);
		}
	}

	/// <summary>
	/// Each wait loop yields one frame per pass, so a manager that never reports Initialized halts
	/// the sequence and the scene is never loaded.
	/// </summary>
	protected IEnumerator InitializeGame()
	{
		LogMan.SetupInitialLogging();
		AbstractFileUtility.Instance.Initialize();
		PlayerSettingsManager.Instance.Initialize();
		while (!PlayerSettingsManager.Instance.Initialized)
		{
			yield return 0;
		}
		Assets.Scripts.Progression.ProgressionManager.Instance.Initialize();
		while (!Assets.Scripts.Progression.ProgressionManager.Instance.Initialized)
		{
			yield return 0;
		}
		StatsIDs.Initialize();
		Instantiate(Resources.Load<GameObject>("All/Prefabs/GlobalPrefabs"));

		Debug.Log("Initializing platform...");
		AbstractPlatformUtil.Instance.Initialize();

		Instantiate(Resources.Load<GameObject>("All/Prefabs/LoadingOverlay"), Vector3.zero, Quaternion.identity);
		LoadingOverlay.Instance.Enable();
		// Logging before this point uses the setup from SetupInitialLogging; from here on the
		// external config file applies.
		LogMan.SetupLoggingFromExternalFile("logConfig.xml");

		AbstractServices.Instance.Initialize();

		LeanTween.init();

		if (AbstractPlatformUtil.Instance.IsSecondScreenSupported())
		{
			Instantiate(Resources.Load<GameObject>("All/Prefabs/SecondScreenManager"), Vector3.zero, Quaternion.identity);
		}

		DemoManager.Instance.Initialize();
		while (!DemoManager.Instance.Initialized)
		{
			yield return 0;
		}
		TournamentManager.Instance.Initialize();
		while (!TournamentManager.Instance.Initialized)
		{
			yield return 0;
		}

		ModSettingsManager.Instance.Initialize();
		while (!ModSettingsManager.Instance.Initialized)
		{
			yield return 0;
		}

		// Yielding on the nested coroutine makes the sequence wait until mod loading has finished.
		yield return StartCoroutine(ModManager.Instance.CheckAndLoadMods());

		if (AbstractPlatformUtil.Instance.IsVRMode() && AbstractPlatformUtil.Instance.DelayInitialVRFadeIn())
		{
			// A zero duration blacks out the screen at once in VR when the platform asks to delay
			// the first fade in.
			StateChangeFader.FadeToBlack(0, true);
		}

		// Overwrites any mission chosen elsewhere with the Inspector value.
		GameplayState.MissionToLoad = MissionToLoad; //Tests force firsttime mission always

		StartLoadScene();
	}

	protected void StartLoadScene()
	{
		StartCoroutine(LoadScene());
	}

	protected IEnumerator LoadScene()
	{
		yield return 0;
		AbstractPlatformUtil.Instance.SetHardwareLevelsLoading();

		logger = LogManager.GetLogger(typeof(LoadingManager));
		logger.InfoFormat("Loading: {0}", SceneName);
		float startTime = Time.realtimeSinceStartup;

		// async scene loads are slow if the platform is the foreground application
		Application.backgroundLoadingPriority = ThreadPriority.Low; // force background to avoid the slow load

		// LateInitialize is only started here, and the loop below waits for IsInitialized.
		AbstractPlatformUtil.Instance.LateInitialize();

		while (!AbstractPlatformUtil.Instance.IsInitialized)
		{
			yield return 0;
		}

		float loadTime = Time.realtimeSinceStartup - startTime;
		logger.InfoFormat("Finished loading: {0} sec(s)", loadTime.ToString("F2"));

		float timeLeft = MinTotalLoadTime - loadTime;
		if (timeLeft > 0)
		{
			yield return new WaitForSeconds(timeLeft);
		}
		// The returned component is discarded; the next lines reach the new input manager through
		// KTInputManager.Instance.
		Instantiate(Resources.Load<GameObject>("All/Prefabs/KTInputManager")).GetComponent<KTInputManager>();
		KTInputManager.Instance.RootSelectable = null;
		KTInputManager.Instance.SetPlayerController(AbstractPlatformUtil.Instance.PlayerController);
		AbstractPlatformUtil.Instance.PlayerController.FloatingHoldableTargetTransform.Initialize();
		Instantiate(Resources.Load<GameObject>("All/Prefabs/MasterAudioKtane"));
		Instantiate(Resources.Load<GameObject>("All/Prefabs/MusicManager"));
		MusicManager.Instance.PlayTitleMusic();

		AbstractPlatformUtil.Instance.SetHardwareLevelsSetup();

		// InControl's active device may be null if no controller has been seen.
		KTInputManager.Instance.SetCurrentDevice(InputManager.ActiveDevice);
		KTInputManager.Instance.SetControlType(ControlType);

		LoadMainScene();
	}

	#endregion

	#region Public Methods

	public void LoadMainScene()
	{
		KTInputManager.Instance.SetControlsMode(AbstractControls.ControlsMode.Normal);
		KTInputManager.Instance.ClearSelection();
		MusicManager.Instance.FadeToVolume(0.0f, FadeOutTime);

		LoadingOverlay.Instance.Enable();
		// OnQuickFadeComplete runs when this screen fade ends, and that is what loads the scene.
		StateChangeFader.FadeToBlack(QuickFadeOutTime, true, OnQuickFadeComplete);
	}

	#endregion

	#region Protected Methods

	protected void OnQuickFadeComplete()
	{
		AbstractVRDevice.Instance.RecenterGameCamera();
		OnFadeComplete();
	}

	protected void OnFadeComplete()
	{

		AbstractPlatformUtil.Instance.SetHardwareLevelsLoading();
		// Without a LoadSceneMode argument this loads synchronously and replaces every open scene.
		UnityEngine.SceneManagement.SceneManager.LoadScene(SceneName);
	}

	#endregion
}
