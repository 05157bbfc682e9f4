using System.Collections.Generic;
using Assets.Scripts.Settings;
using Assets.Scripts.VR;
using InControl;
using log4net;
using UnityEngine;

/// <summary>
/// Owns what the monitor shows while the game is played in a headset: a mirror of the headset's
/// view, the interactive manual for a second player (the expert), or a static logo. It lives for
/// the whole session and keeps its own selectable manager, so the manual's selection never mixes
/// with the defuser's.
/// </summary>
public class SecondScreenManager : MonoBehaviour
{
	public enum SecondScreenModeEnum
	{
		StaticLogo,
		InteractiveManual,
		MirroredVR
	}

	protected static ILog logger = LogManager.GetLogger(typeof(SecondScreenManager));

	public static SecondScreenManager Instance { get; protected set; }

	/// <summary>
	/// The same prefab the input manager builds its selectable managers from.
	/// </summary>
	public GameObject SelectableManagerPrefab;
	public SecondScreenInteractiveManual InteractiveManualSecondScreenPrefab;
	public SecondScreenControls SecondScreenControlsPrefab;

	/// <summary>
	/// Shown on the monitor in StaticLogo mode. Optional.
	/// </summary>
	public GameObject StaticLogo;
	/// <summary>
	/// Renders the manual or the logo to the monitor; off while the headset view is mirrored.
	/// Optional.
	/// </summary>
	public Camera SecondScreenCamera;

	public SelectableManager SelectableManager { get; protected set; }
	public SecondScreenInteractiveManual InteractiveManualSecondScreen { get; protected set; }
	public SecondScreenControls SecondScreenControls { get; protected set; }

	public SecondScreenModeEnum CurrentMode { get; protected set; }

	/// <summary>
	/// Set by the loading manager once the title scene is up; until then the manual shows its
	/// loading state.
	/// </summary>
	public bool IsInitialLoadComplete { get; set; }

	/// <summary>
	/// Instance is set before the parts are made, because their Awake reads it.
	/// </summary>
	protected void Awake()
	{
		if (Instance != null)
		{
			logger.Warn("A second SecondScreenManager was created; destroying it.");
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);

		SelectableManager = Instantiate(SelectableManagerPrefab).GetComponent<SelectableManager>();
		SelectableManager.transform.parent = transform;
		SelectableManager.IsSecondScreen = true;

		InteractiveManualSecondScreen = Instantiate(InteractiveManualSecondScreenPrefab);
		InteractiveManualSecondScreen.transform.parent = transform;

		SecondScreenControls = Instantiate(SecondScreenControlsPrefab);
		SecondScreenControls.transform.parent = transform;

		SecondScreenModeEnum mode = SecondScreenModeEnum.InteractiveManual;
		if (PlayerSettingsManager.Instance != null && PlayerSettingsManager.Instance.Initialized)
		{
			mode = PlayerSettingsManager.Instance.PlayerSettings.SecondScreenMode;
		}
		SwitchMode(mode);
	}

	protected void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// Shows the chosen content on the monitor: the headset mirror is on only in MirroredVR, the
	/// manual is active only in InteractiveManual, the logo only in StaticLogo.
	/// </summary>
	public void SwitchMode(SecondScreenModeEnum mode)
	{
		logger.InfoFormat("Second screen mode: {0} (was {1})", mode, CurrentMode);
		CurrentMode = mode;

		AbstractVRDevice.Instance.SetMirrorDisplay(mode == SecondScreenModeEnum.MirroredVR);
		InteractiveManualSecondScreen.gameObject.SetActive(mode == SecondScreenModeEnum.InteractiveManual);
		if (StaticLogo != null)
		{
			StaticLogo.SetActive(mode == SecondScreenModeEnum.StaticLogo);
		}
		if (SecondScreenCamera != null)
		{
			SecondScreenCamera.enabled = mode != SecondScreenModeEnum.MirroredVR;
		}
	}

	/// <summary>
	/// A restarted demo is for a new pair of players: the expert's controller is released and the
	/// manual waits for a new one.
	/// </summary>
	public void OnRestartDemo()
	{
		logger.Info("Restarting demo: waiting for a new second screen device.");
		SelectableManager.ClearSelection();
		KTInputManager.Instance.SetCurrentSecondScreenDevices(new List<InputDevice> { InputDevice.Null });
		if (InteractiveManualSecondScreen.gameObject.activeSelf)
		{
			InteractiveManualSecondScreen.OnEnable();
		}
	}
}
