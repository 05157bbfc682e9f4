/*
 * Keeps demo-mode settings in a singleton that is created lazily. Initialize loads
 * demoSettings.xml through AbstractFileUtility callbacks. It tries the user path first, then the
 * executable's folder, and otherwise builds defaults. Settings found outside the user path are
 * saved back to it when ShouldSaveDemoSettings allows. Only in the final callback does
 * ConfigureDemoSettings apply the mode preset and Initialized turn true, so Settings should not be
 * read before then.
 */
using System;
using Assets.Scripts.Platform;
using Assets.Scripts.Settings;
using log4net;

namespace Assets.Scripts
{
	public class DemoManager
	{
		public static readonly string DEMO_SETTINGS_PATH = "demoSettings.xml";

		public static DemoSettings.DemoModeEnum DEFAULT_DEMO_MODE = DemoSettings.DemoModeEnum.FromFile;

		public static DemoSettings.CustomTableOfContents DEFAULT_CUSTOM_TOC = DemoSettings.CustomTableOfContents.Conference;

		protected static ILog logger = LogManager.GetLogger(typeof(DemoManager));

		protected static DemoManager instance;

		public DemoSettings Settings;

		protected bool initialized;

		protected DemoManager()
		{
		}

		public static DemoManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new DemoManager();
				}
				return instance;
			}
		}

		public bool Initialized => initialized;

		public void Initialize()
		{
			// Calling this again reloads the file and reapplies the mode preset, which replaces
			// the current Settings.
			if (initialized)
			{
				logger.DebugFormat("Already initialized, but loading DemoSettings again as the user may have changed.");
			}
			LoadSettings(delegate
			{
				ConfigureDemoSettings();
				initialized = true;
				logger.InfoFormat("Demo settings: {0}", Settings.ToString());
			});
		}

		protected void LoadSettings(Action onComplete)
		{
			// The callback gets the parsed settings and whether loading succeeded. A successful
			// load from the user path is used as is and is not saved again.
			AbstractFileUtility.Instance.LoadFile<DemoSettings>(DEMO_SETTINGS_PATH, withUserPath: true, delegate(DemoSettings userPathSettings, bool loadedSettingsFromUserPath)
			{
				if (loadedSettingsFromUserPath)
				{
					Settings = userPathSettings;
					if (onComplete != null)
					{
						onComplete();
					}
				}
				else
				{
					logger.InfoFormat("Failed to load demo settings from user path, looking for {0} next to executable.", DEMO_SETTINGS_PATH);
					AbstractFileUtility.Instance.LoadFile<DemoSettings>(DEMO_SETTINGS_PATH, withUserPath: false, delegate(DemoSettings executablePathSettings, bool loadedSettingsFromExecutablePath)
					{
						if (loadedSettingsFromExecutablePath)
						{
							Settings = executablePathSettings;
						}
						else
						{
							logger.Info("Failed to load demo settings from executable path. Creating default demo settings.");
							Settings = new DemoSettings();
							Settings.Mode = DEFAULT_DEMO_MODE;
						}
						// Settings read beside the executable, or built fresh, are copied to the
						// user path so the next load succeeds on the first try. In that case
						// onComplete runs only after the save finishes.
						if (!Settings.ShouldSaveDemoSettings)
						{
							if (onComplete != null)
							{
								onComplete();
							}
							return;
						}
						SaveDemoSettings(delegate
						{
							if (onComplete != null)
							{
								onComplete();
							}
						});
					});
				}
			});
		}

		protected void ConfigureDemoSettings()
		{
			// Off swaps in a fresh DemoSettings and drops every loaded value. Conference
			// overwrites a fixed set of flags and the table of contents. FromFile keeps the values
			// exactly as loaded.
			switch (Settings.Mode)
			{
			case DemoSettings.DemoModeEnum.Off:
				Settings = new DemoSettings();
				break;
			case DemoSettings.DemoModeEnum.Conference:
				Settings.SkipVerificationFlow = true;
				Settings.ForgetLastGameSettings = true;
				Settings.DisableAlarmClockSound = true;
				Settings.AlwaysShowControlsTutorial = true;
				Settings.ShowFirstTimeMissionOnInitialBombBinderPickup = false;
				Settings.HideProgressionStamps = true;
				Settings.HideTimerInMirrorOverlay = false;
				Settings.ShowRestartDemoLabels = true;
				Settings.HideFreeplayDevice = false;
				Settings.ShowDemoSettingsMenu = true;
				Settings.ShouldShowDemoInstruction = true;
				Settings.CustomToC = DEFAULT_CUSTOM_TOC;
				Settings.ConferenceToCSectionName = "BombBinder/section_conference_title";
				break;
			case DemoSettings.DemoModeEnum.FromFile:
				break;
			}
		}

		public void SaveDemoSettings(SaveComplete onComplete = null)
		{
			logger.Info("Saving demo settings.");
			// When ShouldSaveDemoSettings is false nothing is written and onComplete is never
			// called, so a caller waiting on it must check the flag first.
			if (Settings.ShouldSaveDemoSettings)
			{
				AbstractFileUtility.Instance.Save(DEMO_SETTINGS_PATH, Settings, saveToUserPath: true, onComplete);
			}
		}
	}
}
