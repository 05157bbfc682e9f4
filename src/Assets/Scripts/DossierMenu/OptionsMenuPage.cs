/*
 * Options page of the dossier menu. It lists links to the sound, graphics, accessibility and
 * credits pages, plus toggles for vibration and, where the service supports it, leaderboard
 * display. Each toggle flips a field in PlayerSettingsManager.Instance.PlayerSettings, refreshes
 * its entry text from the matching term method and sets settingsChanged. The settings are written
 * once, in OnExit, not on every toggle.
 */
using Assets.Scripts.Input;
using Assets.Scripts.Services;
using Assets.Scripts.Settings;

using System.Collections.Generic;

namespace Assets.Scripts.DossierMenu
{
	public class OptionsMenuPage : MenuPage
	{
		/// <summary>
		/// Set by any toggle and cleared when OnExit saves, so leaving without changes writes
		/// nothing.
		/// </summary>
		protected bool settingsChanged;

		protected MenuEntry soundEntry;

        protected MenuEntry graphicsEntry;

		protected MenuEntry vibrationEntry;

		protected MenuEntry touchpadInvertEntry;

		protected MenuEntry accessibilityEntry;

		protected MenuEntry creditsEntry;

		protected MenuEntry streamMirrorEntry;

		protected MenuEntry showLeaderboardsEntry;

		/// <summary>
		/// menuTerm can be set after base.Initialize because the title is read only later, in Show.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			menuTerm = "Dossier/title_options";
		}

		/// <summary>
		/// Entries that open a sub-page get that page's Selectable as their Children.
		/// showLeaderboardsEntry stays null when leaderboards are not supported.
		/// </summary>
		public override void CreateEntries()
		{
			entryList = new List<MenuEntry>();
			soundEntry = AddEntry("Sound", "Dossier/button_sound", ShowSoundMenu);
			graphicsEntry = AddEntry("Graphics", "Dossier/button_graphics", ShowGraphicsMenu);
			vibrationEntry = AddEntry("Vibration", GetVibrationTerm(), ToggleVibration);
            if (AbstractServices.Instance.LeaderboardsSupported())
            {
				showLeaderboardsEntry = AddEntry("ShowLeaderboards", GetShowLeaderboardsTerm(), ShowLeaderboards);
			}

			graphicsEntry.Children = new Selectable[] { Parent.GraphicsMenuPage.GetComponent<Selectable>() };

			accessibilityEntry = AddEntry("Accessibility", "Dossier/button_accessibility", ShowAccessibilityMenu);
			creditsEntry = AddEntry("Credits", "Dossier/button_credits", ShowCreditsMenu);

			AddEntry("Back", "General/menu_back", BackDelegate);
			soundEntry.Children = new Selectable[] { Parent.SoundMenuPage.GetComponent<Selectable>() };
			accessibilityEntry.Children = new Selectable[]
			{
				Parent.AccessibilityMenuPage.GetComponent<Selectable>()
			};
			creditsEntry.Children = new Selectable[] { Parent.CreditsMenuPage.GetComponent<Selectable>() };
		}

		protected string GetVibrationTerm()
		{
			return (!PlayerSettingsManager.Instance.PlayerSettings.RumbleEnabled) ? "Dossier/vibration_no" : "Dossier/vibration_yes";
		}

		/// <summary>
		/// Turning vibration on plays a short settings-toggle vibration at full strength as
		/// confirmation, and turning it off stops vibration. Like the other toggles it returns
		/// false, unlike the page-pushing handlers.
		/// </summary>
		protected bool ToggleVibration()
		{
			logger.InfoFormat("ToggleVibration");
			PlayerSettingsManager.Instance.PlayerSettings.RumbleEnabled = !PlayerSettingsManager.Instance.PlayerSettings.RumbleEnabled;
			vibrationEntry.SetTerm(GetVibrationTerm());
			settingsChanged = true;
			if (PlayerSettingsManager.Instance.PlayerSettings.RumbleEnabled)
			{
				KTInputManager.Instance.Vibrate(AbstractHapticUtil.HapticType.SettingsToggle, 1f);
			}
			else
			{
				KTInputManager.Instance.StopVibrate();
			}
			DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", base.transform);
			return false;
		}

		protected string GetTouchpadInvertTerm()
		{
			return (!PlayerSettingsManager.Instance.PlayerSettings.TouchpadInvert) ? "Dossier/touchpadInverted_no" : "Dossier/touchpadInverted_yes";
		}

		protected bool ToggleTouchpadInvert()
		{
			logger.InfoFormat("TouchpadInvert");
			PlayerSettingsManager.Instance.PlayerSettings.TouchpadInvert = !PlayerSettingsManager.Instance.PlayerSettings.TouchpadInvert;
			touchpadInvertEntry.SetTerm(GetTouchpadInvertTerm());
			settingsChanged = true;
			DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", base.transform);
			return false;
		}

		protected override bool OnExit()
		{
			if (settingsChanged)
			{
				settingsChanged = false;
				PlayerSettingsManager.Instance.SavePlayerSettings();
			}
			return base.OnExit();
		}

		/// <summary>
		/// Switches between MirroredVR and InteractiveManual, and any mode other than MirroredVR
		/// becomes MirroredVR. The setting changes even when no SecondScreenManager exists; only a
		/// manager that is present is told to switch.
		/// </summary>
		public bool StreamMirror()
		{
			bool isMirroredVR = PlayerSettingsManager.Instance.PlayerSettings.SecondScreenMode == SecondScreenManager.SecondScreenModeEnum.MirroredVR;
			if (isMirroredVR)
			{
				PlayerSettingsManager.Instance.PlayerSettings.SecondScreenMode = SecondScreenManager.SecondScreenModeEnum.InteractiveManual;
			}
			else
			{
				PlayerSettingsManager.Instance.PlayerSettings.SecondScreenMode = SecondScreenManager.SecondScreenModeEnum.MirroredVR;
			}
			if (SecondScreenManager.Instance != null)
			{
				SecondScreenManager.Instance.SwitchMode(PlayerSettingsManager.Instance.PlayerSettings.SecondScreenMode);
			}
			streamMirrorEntry.SetTerm(GetStreamMirrorTerm());
			settingsChanged = true;
			DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", base.transform);
			return false;
		}

		/// <summary>
		/// Any mode other than MirroredVR shows the manual label.
		/// </summary>
		public string GetStreamMirrorTerm()
		{
			bool isMirroredVR = PlayerSettingsManager.Instance.PlayerSettings.SecondScreenMode == SecondScreenManager.SecondScreenModeEnum.MirroredVR;
			return (!isMirroredVR) ? "Dossier/button_streamMirrorManual" : "Dossier/button_streamMirrorVR";
		}

		/// <summary>
		/// The entry that calls this handler exists only when leaderboards are supported.
		/// </summary>
		public bool ShowLeaderboards()
		{
			bool showLeaderBoards = PlayerSettingsManager.Instance.PlayerSettings.ShowLeaderBoards;
			PlayerSettingsManager.Instance.PlayerSettings.ShowLeaderBoards = !showLeaderBoards;
			showLeaderboardsEntry.SetTerm(GetShowLeaderboardsTerm());
			settingsChanged = true;
			DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", base.transform);
			return false;
		}

		public string GetShowLeaderboardsTerm()
		{
			bool showLeaderBoards = PlayerSettingsManager.Instance.PlayerSettings.ShowLeaderBoards;
			return (!showLeaderBoards) ? "Dossier/showLeaderboards_no" : "Dossier/showLeaderboards_yes";
		}
	}
}
