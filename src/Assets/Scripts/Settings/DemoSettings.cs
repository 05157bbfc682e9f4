/*
 * Holds demo-mode options as public serializable fields. The constructor sets every field
 * explicitly: all flags off, both enums at their first value, an empty section name and a zero
 * hold time, except ShouldSaveDemoSettings, which starts true. ToString reports only the first
 * four fields.
 */
using UnityEngine;
using log4net;
using System;
using Assets.Scripts.Platform;
using Assets.Scripts.Input;

namespace Assets.Scripts.Settings
{
	[Serializable]
	public class DemoSettings
	{
		public DemoSettings.DemoModeEnum Mode;

		public bool DisableAlarmClockSound;

		public bool SkipVerificationFlow;

		public bool ForgetLastGameSettings;

		public bool AlwaysShowControlsTutorial;

		public bool ShowFirstTimeMissionOnInitialBombBinderPickup;

		public bool HideProgressionStamps;

		public bool HideTimerInMirrorOverlay;

		public bool ShowDemoSettingsMenu;

		public bool ShouldSaveDemoSettings;

		/// <summary>
		/// Read by SetupState: when true, the demo instructions object is created, shown on
		/// entering the setup room and hidden once the bomb binder is picked up.
		/// </summary>
		public bool ShouldShowDemoInstruction;

		public bool ShowRestartDemoLabels;

		/// <summary>
		/// Read by SetupState.ShouldAllowFreeplayDevice: when true, the freeplay device stays
		/// hidden even when progression allows freeplay.
		/// </summary>
		public bool HideFreeplayDevice;

		public DemoSettings.CustomTableOfContents CustomToC;

		public string ConferenceToCSectionName;

		public bool ShowScoreboardInMirrorOverlay;

		public float MotionControlMenuButtonHoldTime;

		public bool ShowScoreboardAtTop;

		public bool SkipTournamentPostGame;

		public enum DemoModeEnum
		{
			Off,
			Conference,
			FromFile
		}

		public enum CustomTableOfContents
		{
			None,
			Conference
		}

		public DemoSettings()
		{
			this.Mode = DemoSettings.DemoModeEnum.Off;
			this.DisableAlarmClockSound = false;
			this.SkipVerificationFlow = false;
			this.ForgetLastGameSettings = false;
			this.AlwaysShowControlsTutorial = false;
			this.ShowFirstTimeMissionOnInitialBombBinderPickup = false;
			this.HideProgressionStamps = false;
			this.HideTimerInMirrorOverlay = false;
			this.ShowRestartDemoLabels = false;
			this.HideFreeplayDevice = false;
			this.CustomToC = DemoSettings.CustomTableOfContents.None;
			this.ConferenceToCSectionName = string.Empty;
			this.ShowScoreboardInMirrorOverlay = false;
			this.MotionControlMenuButtonHoldTime = 0f;
			this.ShowScoreboardAtTop = false;
			this.SkipTournamentPostGame = false;
			this.ShowDemoSettingsMenu = false;
			// The only option whose default is true.
			this.ShouldSaveDemoSettings = true;
			this.ShouldShowDemoInstruction = false;
		}

		public override string ToString()
		{
			// Mode, DisableAlarmClockSound, SkipVerificationFlow and ForgetLastGameSettings are
			// the only fields this string includes.
			return string.Format("[Mode: {0}], [DisableAlarmClockSound: {1}], [SkipVerificationFlow: {2}], [ForgetLastGameSettings: {3}]", this.Mode, this.DisableAlarmClockSound, this.SkipVerificationFlow, this.ForgetLastGameSettings);
		}
	}
}
