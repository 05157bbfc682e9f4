/*
 * Player preferences as serializable public fields, with initializers supplying the defaults.
 * Rumble, VR request, mouse lock and leaderboards start on; both volumes start at 100 and VSync at
 * 1. Antialiasing comes from the platform default, and AccessibilitySettings starts as a new
 * object. ToString builds a single line that substitutes "None" for a null accessibility object,
 * control-type list or language code.
 */
using UnityEngine;
using log4net;
using Assets.Scripts.Platform;
using Assets.Scripts.Input;
using System;
using System.Linq;

namespace Assets.Scripts.Settings
{
	[Serializable]
	public class PlayerSettings
	{
		public bool InvertTiltControls;

		public bool TouchpadInvert;

		public bool RumbleEnabled = true;

		/// <summary>
		/// Left null by default. ToString treats null as "None".
		/// </summary>
		public ControlType[] DisabledControlTypes;

		public int MusicVolume = 100;

		public int SFXVolume = 100;

		/// <summary>
		/// Evaluated each time an instance is constructed, so the default follows the platform the
		/// object is created on.
		/// </summary>
		public int AntiAliasing = AbstractPlatformUtil.GetDefaultAA();

		public bool UseModsAlways;

		public bool SkipTitleScreen;

		public bool VRModeRequested = true;

		public SecondScreenManager.SecondScreenModeEnum SecondScreenMode = SecondScreenManager.SecondScreenModeEnum.InteractiveManual;

		public int VSync = 1;

		public AccessibilitySettings AccessibilitySettings = new AccessibilitySettings();

		public bool UseParallelModLoading;

		public bool LockMouseToWindow = true;

		public string LanguageCode;

		public bool ShowLeaderBoards = true;

		public override string ToString()
		{
			// UseModsAlways, SkipTitleScreen, UseParallelModLoading, LockMouseToWindow and
			// ShowLeaderBoards are left out. Two disabled control types appear as their names
			// joined by ", ".
			return string.Format("PlayerSettings: InvertTiltControls: {0}, TouchpadInvert: {1}, RumbleEnabled: {2}, MusicVolume: {3}, SFXVolume: {4}, AntiAliasing: {5}, VRModeRequested: {6}, SecondScreenMode: {7}, VSync: {8}, AccessibilitySettings: {9}, DisabledControlTypes: {10} LanguageCode: {11}", new object[]
			{
				this.InvertTiltControls,
				this.TouchpadInvert,
				this.RumbleEnabled,
				this.MusicVolume,
				this.SFXVolume,
				this.AntiAliasing,
				this.VRModeRequested,
				this.SecondScreenMode,
				this.VSync,
				(this.AccessibilitySettings == null) ? "None" : this.AccessibilitySettings.ToString(),
				(this.DisabledControlTypes == null) ? "None" : string.Join(", ", (from x in this.DisabledControlTypes
                                                                                   select x.ToString()).ToArray<string>()),
				(this.LanguageCode == null) ? "None" : this.LanguageCode
			});
		}
	}
}
