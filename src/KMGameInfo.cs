using System;
using System.Collections.Generic;
using Assets.Scripts.Missions;
using UnityEngine;

/// <summary>
/// Mod kit: tells a mod about game state changes, the lights and the alarm clock, and answers
/// which modules exist and how many fit on a bomb. The game's ModGameInfo, added beside it when the
/// mod loads, fills the handlers and calls the events.
/// </summary>
public class KMGameInfo : MonoBehaviour
{
	public delegate List<KMModuleInfo> KMGetAvailableModuleInfoDelgate();

	public delegate int KMGetMaximumBombModulesDelgate();

	public delegate int KMGetMaximumModulesFrontFaceDelgate();

	/// <summary>
	/// Set by the mod; called with the new state whenever the game changes state.
	/// </summary>
	public Action<State> OnStateChange;

	/// <summary>
	/// Set by the mod; called with true when the room lights come on, false when they go off.
	/// </summary>
	public Action<bool> OnLightsChange;

	public Action<bool> OnAlarmClockChange;

	public KMGetAvailableModuleInfoDelgate OnGetAvailableModuleInfo;

	public KMGetMaximumBombModulesDelgate OnGetMaximumBombModules;

	public KMGetMaximumModulesFrontFaceDelgate OnGetMaximumModulesFrontFace;

	/// <summary>
	/// Every module the game can put on a bomb, the game's own and the mods', solvable and needy.
	/// </summary>
	public List<KMModuleInfo> GetAvailableModuleInfo()
	{
		return OnGetAvailableModuleInfo != null ? OnGetAvailableModuleInfo() : new List<KMModuleInfo>();
	}

	public int GetMaximumBombModules()
	{
		return OnGetMaximumBombModules != null ? OnGetMaximumBombModules() : 0;
	}

	public int GetMaximumModulesFrontFace()
	{
		return OnGetMaximumModulesFrontFace != null ? OnGetMaximumModulesFrontFace() : 0;
	}

	public enum State
	{
		Gameplay,
		Setup,
		PostGame,
		Transitioning,
		Unlock,
		Quitting
	}

	public class KMModuleInfo
	{
		/// <summary>
		/// The game's type name for its own modules, the mod's ModuleType for mod modules.
		/// </summary>
		public string ModuleId;

		public string DisplayName;

		public bool IsNeedy;

		public bool IsMod;

		/// <summary>
		/// The game's type for its own modules; Empty for mod modules.
		/// </summary>
		public ComponentTypeEnum ModuleType;
	}
}
