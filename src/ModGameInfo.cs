/*
 * Supplies game-wide information to a KMGameInfo component. It forwards game state, light and
 * alarm clock events from the static Events hubs. It also answers queries for available modules
 * and module limits. Awake subscribes to the events and attaches the query handlers, while
 * OnDestroy unsubscribes only from the static events. Forwarding reads KMGameInfo's callbacks at
 * call time and skips any that are unset.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Missions;
using UnityEngine;

public class ModGameInfo : MonoBehaviour
{
	private void Awake()
	{
		Events.GameEvents.OnGameStateChange += this.OnGameStateChange;
		Events.EnvironmentEvents.OnLightsOn += this.OnLightsOn;
		Events.EnvironmentEvents.OnLightsOff += this.OnLightsOff;
		Events.EnvironmentEvents.OnAlarmClockChange += this.OnAlarmClockChange;
		KMGameInfo component = base.GetComponent<KMGameInfo>();
		component.OnGetAvailableModuleInfo += this.GetAvailableModuleInfo;
		component.OnGetMaximumBombModules += this.GetMaximumBombModules;
		component.OnGetMaximumModulesFrontFace += this.GetMaximumModulesFrontFace;
	}

	private int GetMaximumBombModules()
	{
		// The result is never below 11: a reported 7 gives 11, and a reported 23 stays 23.
		return Mathf.Max(ModManager.Instance.GetMaximumModules(), 11);
	}

	private int GetMaximumModulesFrontFace()
	{
		// Same pattern, with a floor of 5 for the front face.
		return Mathf.Max(ModManager.Instance.GetMaximumModulesFrontFace(), 5);
	}

	private List<KMGameInfo.KMModuleInfo> GetAvailableModuleInfo()
	{
		List<KMGameInfo.KMModuleInfo> list = new List<KMGameInfo.KMModuleInfo>();
		// The list order is base-game solvable, mod solvable, base-game needy, then mod needy.
		// Base-game entries use the enum name as ModuleId. Mod entries use their mod component
		// type and report ComponentTypeEnum.Empty as ModuleType.
		foreach (ComponentTypeEnum componentTypeEnum in MissionUtil.GetBaseGameSpecialComponentList(SpecialComponentTypeEnum.ALL_SOLVABLE))
		{
			list.Add(this.CreateModuleInfo(componentTypeEnum.ToString(), MissionUtil.GetLocalizedModuleName(componentTypeEnum), false, false, componentTypeEnum));
		}
		foreach (ModBombComponent modBombComponent in ModManager.Instance.GetSolvableBombModules())
		{
			list.Add(this.CreateModuleInfo(modBombComponent.GetModComponentType(), modBombComponent.GetModuleDisplayName(), false, true, ComponentTypeEnum.Empty));
		}
		foreach (ComponentTypeEnum componentTypeEnum in MissionUtil.GetBaseGameSpecialComponentList(SpecialComponentTypeEnum.ALL_NEEDY))
		{
			list.Add(this.CreateModuleInfo(componentTypeEnum.ToString(), MissionUtil.GetLocalizedModuleName(componentTypeEnum), true, false, componentTypeEnum));
		}
		foreach (ModNeedyComponent modNeedyComponent in ModManager.Instance.GetNeedyModules())
		{
			list.Add(this.CreateModuleInfo(modNeedyComponent.GetModComponentType(), modNeedyComponent.GetModuleDisplayName(), true, true, ComponentTypeEnum.Empty));
		}
		return list;
	}

	private KMGameInfo.KMModuleInfo CreateModuleInfo(string moduleId, string displayName, bool isNeedy, bool isMod, ComponentTypeEnum moduleType)
	{
		return new KMGameInfo.KMModuleInfo
		{
			IsNeedy = isNeedy,
			IsMod = isMod,
			ModuleId = moduleId,
			DisplayName = displayName,
			ModuleType = moduleType
		};
	}

	private void OnLightsOff(bool initialState)
	{
		// The initialState argument is ignored; only the new on or off value is passed on.
		this.OnGameplayLightsChange(false);
	}

	private void OnLightsOn(bool initialState)
	{
		this.OnGameplayLightsChange(true);
	}

	protected void OnGameStateChange(SceneManager.State state)
	{
		if (base.GetComponent<KMGameInfo>().OnStateChange != null)
		{
			KMGameInfo.State arg = KMGameInfo.State.Transitioning;
			// A state without a case below keeps the Transitioning default.
			switch (state)
			{
			case SceneManager.State.Gameplay:
				arg = KMGameInfo.State.Gameplay;
				break;
			case SceneManager.State.PostGame:
				arg = KMGameInfo.State.PostGame;
				break;
			case SceneManager.State.Quitting:
				arg = KMGameInfo.State.Quitting;
				break;
			case SceneManager.State.Setup:
				arg = KMGameInfo.State.Setup;
				break;
			case SceneManager.State.Transitioning:
				arg = KMGameInfo.State.Transitioning;
				break;
			case SceneManager.State.Unlock:
				arg = KMGameInfo.State.Unlock;
				break;
			}
			base.GetComponent<KMGameInfo>().OnStateChange(arg);
		}
	}

	protected void OnAlarmClockChange(bool on)
	{
		if (base.GetComponent<KMGameInfo>().OnAlarmClockChange != null)
		{
			base.GetComponent<KMGameInfo>().OnAlarmClockChange(on);
		}
	}

	protected void OnGameplayLightsChange(bool on)
	{
		if (base.GetComponent<KMGameInfo>().OnLightsChange != null)
		{
			base.GetComponent<KMGameInfo>().OnLightsChange(on);
		}
	}

	private void OnDestroy()
	{
		// Handlers set on KMGameInfo stay attached; only the static event subscriptions need
		// removing, since those outlive this component.
		Events.GameEvents.OnGameStateChange -= this.OnGameStateChange;
		Events.EnvironmentEvents.OnLightsOn -= this.OnLightsOn;
		Events.EnvironmentEvents.OnLightsOff -= this.OnLightsOff;
		Events.EnvironmentEvents.OnAlarmClockChange -= this.OnAlarmClockChange;
	}
}
