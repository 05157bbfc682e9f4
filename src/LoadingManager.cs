/*
 * Drives the title scene from startup until the player engages. Awake hides the title objects and
 * initializes platform, services and input, then a coroutine loads the next scene in the
 * background, waits at least MinTotalLoadTime, starts the title music and fades in the continue
 * prompt. While listenForContinue is set, Update and the touchpad, 3DOF and motion-controller
 * callbacks turn accepted input into HandleEngagementAction, which either proceeds or asks for
 * sign-in. LoadMainScene unhooks those callbacks and fades to black, then LoadAndInitialize brings
 * up settings, progression and other managers one at a time before FinishSceneLoad completes the
 * pending load.
 */
using System.Collections;
using Assets.Scripts;
using Assets.Scripts.Input;
using Assets.Scripts.Logging;
using Assets.Scripts.Platform;
using Assets.Scripts.Progression;
using Assets.Scripts.Rules;
using Assets.Scripts.Services;
using Assets.Scripts.Settings;
using Assets.Scripts.Stats;
using Assets.Scripts.Tournaments;
using Assets.Scripts.UserManagement;
using Assets.Scripts.VR;
using InControl;
using log4net;
using TMPro;
using UnityEngine;

public class LoadingManager : MonoBehaviour
{
	/// <summary>
	/// True from Awake until LoadMainScene runs, so other code can tell the player is still at the
	/// title prompt.
	/// </summary>
	public static bool IsAwaitingUserAtEngagementScreen { get; protected set; }

	/// <summary>
	/// Replaced by modManagerScene in LoadScene when mods are supported and found.
	/// </summary>
	public string SceneToLoad = "mainScene";
	public float FadeInTime = 1f;
	/// <summary>
	/// Lower bound in seconds on the title loading phase; LoadScene pads a shorter load with a
	/// wait.
	/// </summary>
	public float MinTotalLoadTime = 5f;
	public float QuickFadeOutTime = .5f;
	public float TextFadeTime = 1f;
	public float SkySphereFadeInTime = 2f;

	/// <summary>
	/// Instantiated only on the first title load in a run; see hasDoneFirstLoad.
	/// </summary>
	public GameObject[] OneTimeLoadPrefabs;

	public TitleScreen TitleScreen;

	public TextMeshPro LoadingText;
	public PulseChildOpacity ContinueText;
	

	public TextMeshPro ManualVersion_RequiredText;
	public TextMeshPro ManualVersion_NoRequiredText;
	public TextMeshPro ManualWebsiteText;
	public MenuAnimateInFadeChildren MenuObjects;
	public MenuAnimateInFadeChildren VRCalloutOjbects;
	public Selectable ContinueSelectable;

	public GameObject SkySphere;

	public FollowCamera TitleFollowCamera;

	public ControlsIcons ControlsIcons;

	/// <summary>
	/// Set once the continue prompt starts listening and cleared in LoadMainScene; Update ignores
	/// engagement input while it is false. A cancelled sign-in leaves it set, so the player can try
	/// again.
	/// </summary>
	protected bool listenForContinue;

	public bool IsListeningForContinue
	{
		get
		{
			return listenForContinue;
		}
	}

	public void Awake()
	{
		listenForContinue = false;

		// Runs before InitializeGame so the prompt objects stay hidden until ShowContinueButton
		// turns them on.
		ConfigureObjectVisibility();

		InitializeGame();

		IsAwaitingUserAtEngagementScreen = true;
	}

	protected void InitializeGame()
	{
		RuleManager.Instance.Initialize();
		InstantiateOneTimeLoadObjectsIfNecessary();

		AbstractPlatformUtil.Instance.PlayerController.CameraRig.LateInitialize();

		KTInputManager.Instance.LogInputStatus();

		StatsIDs.Initialize();

		LoadingOverlay.Instance.Enable();

		LogMan.SetupLoggingFromExternalFile("logConfig.xml");

		UserManager.Initialize();
		AbstractServices.Instance.Initialize();
		
		//Setup LeanTween, we want it done early
		LeanTween.init();

		//setup screenfader in a black state
		if (AbstractPlatformUtil.Instance.IsVRMode() && AbstractPlatformUtil.Instance.DelayInitialVRFadeIn())
		{
			// With a delayed VR fade-in the screen goes black at once and ShowContinueButton fades
			// in after GetDelayVRFadeInTime; otherwise the fader starts from black with a
			// zero-length fade.
			ScreenFaderUtil.StateChangeFader.FadeToBlack(0f, true, null);
		}
		else
		{
			ScreenFaderUtil.StateChangeFader.FadeIn(Color.black, 0f, false, null);
		}

		TitleScreen.Initialize();
		ControlsIcons.Initialize();
		// Starts the background load coroutine; the rest of the title flow continues from there.
		StartLoadScene();
	}

    /// <summary>
    /// Static so it persists across reloads of the title scene within one run, keeping the one-time
    /// prefabs and the second-screen manager from being instantiated again.
    /// </summary>
    static protected bool hasDoneFirstLoad = false;

	private void InstantiateOneTimeLoadObjectsIfNecessary()
	{
        if (!hasDoneFirstLoad)
        {
            Debug.Log("First time loading the title scene: instantiating OneTimeLoad objects!");
            for (int i = 0; i < OneTimeLoadPrefabs.Length; i++)
            {
                GameObject.Instantiate(OneTimeLoadPrefabs[i]);
            }

			if (AbstractPlatformUtil.Instance.IsSecondScreenSupported())
			{
				// Loaded from the platform's resources path only when a second screen is
				// supported; PlayTitleMusic later marks its initial load complete.
				Instantiate(Resources.Load<GameObject>(AbstractPlatformUtil.Instance.GetResourcesPath() + "/Prefabs/SecondScreenManager"), Vector3.zero, Quaternion.identity);
			}

			hasDoneFirstLoad = true;
        }
        else
        {
            logger.Info ("Not the first time we've loaded the titleScene. Not going to instantiate OneTimeLoad objects.");
        }
	}

	protected void ConfigureObjectVisibility()
	{
		ContinueText.gameObject.SetActive(false);
		ManualVersion_RequiredText.gameObject.SetActive(false);
		ManualVersion_NoRequiredText.gameObject.SetActive(false);
		ManualWebsiteText.gameObject.SetActive(false);
		VRCalloutOjbects.gameObject.SetActive(false);
		SkySphere.gameObject.SetActive(false);
		ControlsIcons.gameObject.SetActive(false);

		//put the logo on the camera and keey it in view
		Preloader.Instance.TitleLogo.transform.SetParent(TitleFollowCamera.gameObject.transform);

		//drop the player headset location
		TitleFollowCamera.SetTransformToFollow(AbstractPlatformUtil.Instance.PlayerController.GetActiveCenterTransform().transform);
		// Stays disabled until StartListeningForContinue enables it; ResetOrbit is unhooked again
		// in OnLoadAndInitializeComplete.
		TitleFollowCamera.enabled = false;
		AbstractVRDevice.Instance.OnRecenterGameCamera += TitleFollowCamera.ResetOrbit;

		// The loading text is shown only in VR; ShowContinueButton later fades or hides it.
		if (AbstractPlatformUtil.Instance.IsVRMode())
		{
			LoadingText.gameObject.SetActive(true);
		}
		else
		{
			LoadingText.gameObject.SetActive(false);
		}
	}

	protected void StartLoadScene()
	{
		StartCoroutine(LoadScene());
	}

	protected IEnumerator LoadScene()
	{
		// Waits one frame before doing any work.
		yield return null;

		// With mods present the mod manager scene is loaded instead of the inspector value.
		if (AbstractPlatformUtil.Instance.AreModsSupported() && ModManager.Instance.ModsFound())
		{
			SceneToLoad = "modManagerScene";
		}

		logger.InfoFormat("Loading: {0}", SceneToLoad);
		float startTime = Time.realtimeSinceStartup;
		// Low background loading priority limits how much frame time the load uses per frame.
		Application.backgroundLoadingPriority = ThreadPriority.Low;

		//initialize the platform now, wait for that to complete
		if (!AbstractPlatformUtil.Instance.IsInitialized)
		{
			// Platform initialization is finished here, polled once per frame, before the scene
			// load starts.
			AbstractPlatformUtil.Instance.LateInitialize();
			while (!AbstractPlatformUtil.Instance.IsInitialized)
				yield return null;
		}

		// We parepare loading of main scene
		AbstractPlatformUtil.Instance.GetSceneLoader().StartSceneLoad(SceneToLoad);

		while (!AbstractPlatformUtil.Instance.GetSceneLoader().IsLoadComplete())
		{
			yield return null;
		}

		float loadTime = Time.realtimeSinceStartup - startTime;
		logger.InfoFormat("Finished loading: {0} sec(s)", loadTime.ToString("F2"));

		// Example: a 3.2 s load with MinTotalLoadTime 5 waits another 1.8 s; a 6 s load gives a
		// negative value and no wait.
		float timeLeft = MinTotalLoadTime - loadTime;
		if (timeLeft > 0f)
		{
			yield return new WaitForSeconds(timeLeft);
		}

		// Input and the holdable target are bound only after the load and the minimum time, just
		// before the prompt appears.
		KTInputManager.Instance.SetPlayerController(AbstractPlatformUtil.Instance.PlayerController);
		AbstractPlatformUtil.Instance.PlayerController.FloatingHoldableTargetTransform.Initialize();

		PlayTitleMusic();

		AbstractPlatformUtil.Instance.SetHardwareLevelsSetup();

		// Nesting the coroutine keeps LoadScene running until the continue prompt sequence ends.
		yield return ShowContinueButton();
	}

	protected void PlayTitleMusic()
	{
		// Example: MusicVolume 80 gives 0.8. Settings count only when the platform loads them up
		// front and they are initialized; otherwise full volume 1 is used.
		float musicVolume = 1f;
		if (AbstractPlatformUtil.Instance.LoadPlayerSettingsAndProgressionImmediately() && PlayerSettingsManager.Instance.Initialized)
		{
			musicVolume = PlayerSettingsManager.Instance.PlayerSettings.MusicVolume / 100f;
		}
		MusicManager.Instance.SetVolume(musicVolume, true);

		// Drops to silence before starting the track, then fades up over FadeInTime so the music
		// does not start abruptly.
		MusicManager.Instance.FadeToVolume(0f, 0f);
		MusicManager.Instance.PlayTitleMusic();
		MusicManager.Instance.FadeToVolume(1f, FadeInTime);

		if (SecondScreenManager.Instance != null)
		{
			SecondScreenManager.Instance.IsInitialLoadComplete = true;
		}
	}

	protected IEnumerator ShowContinueButton()
	{
		//Hook up the "Continue" input listener.
		System.Action StartListeningForContinue = () =>
		{
			// Stops at the first supported, known, attached device; with none, the platform may
			// show its own controller prompt.
			bool anyDevicesFound = false;
			foreach (InputDevice device in InputManager.Devices)
			{
				if (device.IsSupportedOnThisPlatform && device.IsKnown && device.IsAttached)
				{
					logger.DebugFormat("Found a connected and supported device: {0}", device.Name);
					anyDevicesFound = true;
					break;
				}
			}

			if (!anyDevicesFound)
			{
				logger.Debug("Could not find any connected and supported InControl devices. Prompting user to connect, if the current platform has a native prompt...");
				AbstractPlatformUtil.Instance.PromptForController();
			}

			// From here Update acts on input; each of the three controller callbacks below is
			// hooked only when its controls object exists, and LoadMainScene removes them again.
			listenForContinue = true;
			if (KTInputManager.Instance.TouchpadControls != null)
			{
				KTInputManager.Instance.TouchpadControls.OnTapDown += HandleContinueTap;
			}
			if (KTInputManager.Instance.ThreeDOFTouchpadControls != null)
			{
				KTInputManager.Instance.ThreeDOFTouchpadControls.OnAnyButtonPress += HandleContinueThreeDOF;
			}
			if (KTInputManager.Instance.MotionControls != null)
			{
				KTInputManager.Instance.MotionControls.OnAnyButtonPress += HandleContinueMotionControls;
			}

			TitleFollowCamera.enabled = true;

			if (AbstractPlatformUtil.Instance.IsControlTypeSupported(ControlType.Mouse))
			{
				KTInputManager.Instance.MouseControls.Cursor.EnableCursor();
			}

			if (AbstractPlatformUtil.Instance.IsControlTypeSupported(ControlType.ThreeDOF))
			{
				KTInputManager.Instance.SetControlType(ControlType.ThreeDOF);
				KTInputManager.Instance.ThreeDOFControls.AllowRenderLaserPointer = true;
			}

			LoadingOverlay.Instance.Disable();
			// Unhooked in LoadMainScene; a VR mode switch while waiting is treated as an
			// engagement.
			AbstractPlatformUtil.Instance.OnVRModeChanged += OnVRModeChanged;
		};

		//Fade in text and continue prompt
		System.Action ShowContinueObjects = () =>
		{
			LoadingText.gameObject.SetActive(false);

			// _Blend starts at 0 and is tweened to 1 over SkySphereFadeInTime below. Reading
			// material yields the renderer's instance, which is handed to InstanceDestroyer
			// together with the sphere.
			SkySphere.GetComponent<Renderer>().material.SetFloat("_Blend", 0);
			InstanceDestroyer.AddObjectToDestroy(SkySphere.gameObject, SkySphere.GetComponent<Renderer>().material);
			SkySphere.gameObject.SetActive(true);

			ContinueText.gameObject.SetActive(true);
			ContinueText.SetAnimation(PulseChildOpacity.AnimationState.Idle);
			ContinueText.Opacity = 0;

			ControlsIcons.gameObject.SetActive(true);
			ControlsIcons.GetComponent<MenuAnimateInFadeChildren>().AnimateIn();

			// In VR the no-website manual text is shown unless the platform requires the website
			// in VR; outside VR the required text is always shown.
			if (AbstractPlatformUtil.Instance.IsVRMode() && !AbstractPlatformUtil.Instance.RequiresBombManualWebsiteInVR())
			{
				ManualVersion_NoRequiredText.gameObject.SetActive(true);
			}
			else
			{
				ManualVersion_RequiredText.gameObject.SetActive(true);
			}
			ManualWebsiteText.gameObject.SetActive(true);
			MenuObjects.AnimateIn();

			// The VR callout appears only outside VR.
			if (!AbstractPlatformUtil.Instance.IsVRMode())
			{
				VRCalloutOjbects.gameObject.SetActive(true);
				VRCalloutOjbects.AnimateIn();
			}

			//Fade in skysphere
			LeanTween.value(SkySphere.gameObject, (float newValue) =>
			{
				SkySphere.GetComponent<Renderer>().material.SetFloat("_Blend", newValue);
			}, 0, 1, SkySphereFadeInTime);

			// Tweens ContinueText opacity from 0 to 1 over TextFadeTime, then switches it to the
			// FadeOut animation; the tween is attached to ManualVersion_RequiredText's object,
			// which is what OnLoadAndInitializeComplete cancels.
			LeanTween.value(ManualVersion_RequiredText.gameObject, (float newValue) =>
			{
				ContinueText.Opacity = newValue;
			}, 0, 1, TextFadeTime).setOnComplete(delegate ()
			{
				ContinueText.SetAnimation(PulseChildOpacity.AnimationState.FadeOut);
			});
		};

		// Delayed VR path waits GetDelayVRFadeInTime seconds, then listens, fades the screen in
		// and shows the prompt together. Otherwise input is accepted at once while LoadingText
		// fades from its current alpha to 0 over TextFadeTime, and the prompt appears when that
		// fade completes.
		if (AbstractPlatformUtil.Instance.IsVRMode() && AbstractPlatformUtil.Instance.DelayInitialVRFadeIn())
		{
			yield return new WaitForSeconds(AbstractPlatformUtil.Instance.GetDelayVRFadeInTime());
			StartListeningForContinue();
			ScreenFaderUtil.StateChangeFader.FadeIn(Color.black, FadeInTime, false, null);
			ShowContinueObjects();
		}
		else
		{
			StartListeningForContinue();
			LeanTween.value(LoadingText.gameObject, (float newValue) =>
			{
				Color c = LoadingText.color;
				c.a = newValue;
				LoadingText.color = c;
			}, LoadingText.color.a, 0, TextFadeTime).setOnComplete(ShowContinueObjects);
		}
	}

	protected void HandleContinueTap()
	{
		logger.Debug("Received tap input to continue.");
		// A tap becomes 3DOF control where supported, else gaze; the active InControl device is
		// recorded and passed on so the user check can use it.
		if (AbstractPlatformUtil.Instance.IsControlTypeSupported(ControlType.ThreeDOF))
		{
			KTInputManager.Instance.SetControlType(ControlType.ThreeDOF);
		}
		else
		{
			KTInputManager.Instance.SetControlType(ControlType.Gaze);

		}

		KTInputManager.Instance.SetCurrentDevice(InputManager.ActiveDevice);
		HandleEngagementAction(InputManager.ActiveDevice);
	}

	protected void HandleContinueThreeDOF()
	{
		logger.Debug("Received threedof input to continue.");
		KTInputManager.Instance.SetControlType(ControlType.ThreeDOF);
		// 3DOF and motion-controller engagements pass no device to HandleEngagementAction.
		HandleEngagementAction();
	}

	protected void HandleContinueMotionControls()
	{
		logger.Debug("Received motion controller button input to continue.");
		KTInputManager.Instance.SetControlType(ControlType.Motion, true);
		HandleEngagementAction();
	}

	public void Update()
	{
		// Services are ticked every frame, whether or not the prompt is listening.
		AbstractServices.Instance.OnUpdate();

		if (listenForContinue)
		{
			// Escape quits from the title screen instead of engaging.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				AbstractPlatformUtil.Instance.QuitApplication();
				return;
			}

			//Deal with skip title screen
			if (AbstractPlatformUtil.Instance.IsSkipTitleScreenSupported() && AbstractPlatformUtil.Instance.LoadPlayerSettingsAndProgressionImmediately() && PlayerSettingsManager.Instance.PlayerSettings.SkipTitleScreen)
			{
				// With SkipTitleScreen set in settings loaded up front, engagement happens on the
				// first listening frame without any input, using mouse control where supported,
				// else gamepad.
				logger.Debug("SkipTitleScreen=true, skipping title screen.");
				if (AbstractPlatformUtil.Instance.IsControlTypeSupported(ControlType.Mouse))
				{
					KTInputManager.Instance.SetControlType(ControlType.Mouse);
				}
				else
				{
					KTInputManager.Instance.SetControlType(ControlType.Gamepad);
				}
				HandleEngagementAction();
				return;
			}

			if (AbstractPlatformUtil.Instance.IsControlTypeSupported(ControlType.Gamepad))
			{
				// With automatic assignment only the already assigned current device counts; a
				// null or InputDevice.Null device is ignored.
				if (AbstractPlatformUtil.Instance.AutomaticallyAssignControllers())
				{
					if (KTInputManager.CurrentDevice != null && KTInputManager.CurrentDevice != InputDevice.Null)
					{
						// SwapControllerButtons makes Action2 the confirm button instead of
						// Action1.
						InputControl mainButton = AbstractPlatformUtil.Instance.SwapControllerButtons() ? KTInputManager.CurrentDevice.Action2 : KTInputManager.CurrentDevice.Action1;
						if (mainButton.WasPressed)
						{
							logger.DebugFormat("Received button input from {0} to continue.", KTInputManager.CurrentDevice.Name);
							KTInputManager.Instance.SetControlType(ControlType.Gamepad);
							HandleEngagementAction(KTInputManager.CurrentDevice);
						}
						else if (AbstractPlatformUtil.Instance.AllowVRInitOnTitleScreen())
						{
							// Action4 outside VR starts VR setup when the platform allows it; the
							// title screen keeps listening.
							if (!AbstractPlatformUtil.Instance.IsVRMode() && KTInputManager.CurrentDevice.Action4.WasPressed)
							{
								AbstractPlatformUtil.Instance.SetupVRDevicePostLaunch();
							}
						}
					}
				}
				else
				{
					// Without automatic assignment, whichever device InControl reports active can
					// engage and becomes the current device.
					InputControl mainButton = AbstractPlatformUtil.Instance.SwapControllerButtons() ? InputManager.ActiveDevice.Action2 : InputManager.ActiveDevice.Action1;
					if (mainButton.WasPressed)
					{
						if (!AbstractPlatformUtil.Instance.AllowGamepadAction2ButtonForControlsSwitch())
						{
							if (mainButton == InputManager.ActiveDevice.Action2)
							{
								//In this case, Action2 was pressed, and we don't allow Action2 to serve as a controls switch,
								//so bail if Action2 was pressed (since action2() was what was pressed)
								return;
							}
						}
						logger.Debug("Received button input to continue.");
						KTInputManager.Instance.SetControlType(ControlType.Gamepad);
						KTInputManager.Instance.SetCurrentDevice(InputManager.ActiveDevice);
						HandleEngagementAction(InputManager.ActiveDevice);
					}
					else if (AbstractPlatformUtil.Instance.AllowUserChangeOnTitleScreen() && InputManager.ActiveDevice.Action4.WasPressed)
					{
						KTInputManager.Instance.SetControlType(ControlType.Gamepad);
						KTInputManager.Instance.SetCurrentDevice(InputManager.ActiveDevice);
						// Action4 requests a sign-in for a different user instead of engaging;
						// SignInRequestComplete loads the main scene if a user is gained.
						AbstractServices.Instance.RequestUserSignIn(SignInRequestComplete);
					}
				}
			}
			// Touch input is read through the mouse-button API: button 0 or 1 engages with touch
			// control.
			if (AbstractPlatformUtil.Instance.IsControlTypeSupported(ControlType.Touch))
			{
				if (Input.GetMouseButtonDown(0) ||
					Input.GetMouseButtonDown(1))
				{
					logger.Debug("Received touch input to continue.");
					KTInputManager.Instance.SetControlType(ControlType.Touch);
					HandleEngagementAction();
				}
			}
			if (AbstractPlatformUtil.Instance.IsControlTypeSupported(ControlType.Mouse))
			{
				if (Input.GetMouseButtonDown(0) ||
					Input.GetMouseButtonDown(1))
				{
					logger.Debug("Received mouse input to continue.");
					KTInputManager.Instance.SetControlType(ControlType.Mouse);
					HandleEngagementAction();
				}
			}
		}
	}

	public void HandleEngagementAction(InputDevice deviceThatEngaged = null)
	{
		// Proceeds only when an active user exists and the engaging device is valid for them; a
		// null device is passed through as is. Otherwise a sign-in request is raised and
		// SignInRequestComplete decides.
		if (AbstractServices.Instance.HasActiveUser() && AbstractServices.Instance.IsInputDeviceValidForActiveUser(deviceThatEngaged))
		{
			LoadMainScene();
		}
		else
		{
			AbstractServices.Instance.RequestUserSignIn(SignInRequestComplete);
		}
	}

	protected void SignInRequestComplete(bool gotNewUser)
	{
		// A cancelled or failed sign-in leaves listenForContinue set, so the prompt keeps
		// accepting input.
		if( gotNewUser && AbstractServices.Instance.HasActiveUser() ) {
			LoadMainScene ();
		} else {
			logger.DebugFormat ("SignInRequest complete, but user cancelled the request.");
		}
	}

	protected void LoadMainScene()
	{
		logger.Debug("Engagement complete. Loading main scene...");
		IsAwaitingUserAtEngagementScreen = false;
		// Each subscription made in StartListeningForContinue is removed so later presses don't
		// call LoadMainScene again.
		AbstractPlatformUtil.Instance.OnVRModeChanged -= OnVRModeChanged;

		if (KTInputManager.Instance.TouchpadControls)
		{
			KTInputManager.Instance.TouchpadControls.OnTapDown -= HandleContinueTap;
		}

		if (KTInputManager.Instance.ThreeDOFTouchpadControls)
		{
			KTInputManager.Instance.ThreeDOFTouchpadControls.OnAnyButtonPress -= HandleContinueThreeDOF;
		}

		if ( KTInputManager.Instance.MotionControls!=null )
		{
			KTInputManager.Instance.MotionControls.OnAnyButtonPress -= HandleContinueMotionControls;
		}

		if (KTInputManager.CurrentDevice != null)
		{
			KTInputManager.CurrentDevice.ClearInputState();
		}

		listenForContinue = false;

		KTInputManager.Instance.SetControlsMode(AbstractControls.ControlsMode.Normal);
		KTInputManager.Instance.ClearSelection();

		MusicManager.Instance.FadeToVolume(0, QuickFadeOutTime);

		LoadingOverlay.Instance.Enable();

		// Music and screen fade out over the same QuickFadeOutTime; OnQuickFadeComplete runs once
		// the screen is black.
		ScreenFaderUtil.StateChangeFader.FadeToBlack(QuickFadeOutTime, true, OnQuickFadeComplete);
	}

	protected void OnQuickFadeComplete()
	{
		// Recentering happens while the screen is black, before the managers load.
		AbstractVRDevice.Instance.RecenterGameCamera();
		StartCoroutine(LoadAndInitialize());
	}

	protected IEnumerator LoadAndInitialize()
	{
		// Platforms that did not load settings and progression at startup load them here, before
		// the managers that follow.
		if (!AbstractPlatformUtil.Instance.LoadPlayerSettingsAndProgressionImmediately())
		{
			yield return StartCoroutine(DoLoadPlayerSettingsAndProgression());
		}

		
		// Each manager is started and then polled once per frame until Initialized, in this fixed
		// order, so each one starts only after the previous is ready.
		DemoManager.Instance.Initialize();
		while (!DemoManager.Instance.Initialized)
		{
			//make sure that DemoManager is initialized before moving to progression check
			yield return null;
		}

		TournamentManager.Instance.Initialize();
		while (!TournamentManager.Instance.Initialized)
		{
			//make sure that tournament progress is initialized before moving anywhere.
			yield return null;
		}

		ModSettingsManager.Instance.Initialize();
		while (!ModSettingsManager.Instance.Initialized)
		{
			//make sure that ModSettingsManager is initialized before moving to progression check
			yield return null;
		}

		StatsManager.Instance.Initialize();
		while (!StatsManager.Instance.Initialized)
		{
			//make sure that this is initialized before moving to progression check
			yield return null;
		}

		// Services are told user loading is finished only after every manager above is ready.
		AbstractServices.Instance.UserLoadingComplete();

		OnLoadAndInitializeComplete();
	}

	/// <summary>
	/// Public and static so other code can reuse it; runs file utility, player settings and
	/// progression initialization in that order, since settings and progression follow the file
	/// utility, then applies the stored language.
	/// </summary>
	public static IEnumerator DoLoadPlayerSettingsAndProgression()
	{
		AbstractFileUtility.Instance.Initialize();
		while (!AbstractFileUtility.Instance.IsInitialized())
		{
			//make sure that the FileUtility is initialized first
			yield return null;
		}
		PlayerSettingsManager.Instance.Initialize();
		while (!PlayerSettingsManager.Instance.Initialized)
		{
			//make sure that PlayerSettings are initialized before moving to progression check
			yield return null;
		}

		ProgressionManager.Instance.Initialize();
		while (!ProgressionManager.Instance.Initialized)
		{
			//make sure that Progression is initialized before moving anywhere.
			yield return null;
		}

		logger.Debug("Checking for language preference...");
		// Only a save with no language code and a last unlocked bomb class of "1" gets "en"
		// written and saved; other saves keep an empty code.
		if (PlayerSettingsManager.Instance != null
			&& PlayerSettingsManager.Instance.PlayerSettings != null
			&& string.IsNullOrEmpty(PlayerSettingsManager.Instance.PlayerSettings.LanguageCode)
			&& ProgressionManager.Instance != null)
		{
			//We don't have a language code, this is a backup check to see if this is an old save, and if so to set
			//us to English by default.
			string lastBomb = ProgressionManager.Instance.GetLastUnlockedBombClass();
			if (string.Equals(lastBomb, "1"))
			{
				logger.InfoFormat("PlayerSettings does not contain a LanguageCode entry, but the LastUnlockedBombClass is \"{0}\". Inferring \"en\" as preferred langauge!", lastBomb);
				PlayerSettingsManager.Instance.PlayerSettings.LanguageCode = "en";
				PlayerSettingsManager.Instance.SavePlayerSettings();
			}
		}

		// An empty code leaves localization on the system language.
		if (PlayerSettingsManager.Instance != null 
			&& PlayerSettingsManager.Instance.PlayerSettings != null 
			&& !string.IsNullOrEmpty(PlayerSettingsManager.Instance.PlayerSettings.LanguageCode))
		{
			logger.InfoFormat("LanguageCode player setting is: \"{0}\"", PlayerSettingsManager.Instance.PlayerSettings.LanguageCode);
			Localization.ChangeLanguageByLanguageCode(PlayerSettingsManager.Instance.PlayerSettings.LanguageCode);
		}
		else
		{
			logger.Info("No language preference found. Will use system setting.");
		}
	}

	protected void OnLoadAndInitializeComplete()
	{
		// Undoes the ResetOrbit hook from ConfigureObjectVisibility and stops the title text
		// tweens before the pending scene load is finished.
		AbstractVRDevice.Instance.OnRecenterGameCamera -= TitleFollowCamera.ResetOrbit;

		LeanTween.cancel(LoadingText.gameObject);
		ContinueText.SetAnimation(PulseChildOpacity.AnimationState.Idle);
		LeanTween.cancel(ManualVersion_RequiredText.gameObject);

		AbstractPlatformUtil.Instance.GetSceneLoader().FinishSceneLoad();

		AbstractPlatformUtil.Instance.SetHardwareLevelsLoading();
	}

	protected void OnVRModeChanged(bool vrEnabled)
	{
		// Switching VR mode while waiting asks to return to the engagement screen, then engages
		// again with gamepad control and no device.
		UserManager.Instance.RequestReturnToEngagementScreen();

		KTInputManager.Instance.SetControlType(ControlType.Gamepad);

		HandleEngagementAction();
	}

	/// <summary>
	/// Static so the static DoLoadPlayerSettingsAndProgression can log too.
	/// </summary>
	static protected readonly ILog logger = LogManager.GetLogger(typeof(LoadingManager));
}
