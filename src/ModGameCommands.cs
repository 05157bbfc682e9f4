/*
 * Carries out commands a mod issues through KMGameCommands: starting stock or custom missions,
 * adding a strike, and listing, spawning and removing bombs. Bomb commands act only while
 * SceneManager has a GameplayState; otherwise they return null, false or an empty list, or do
 * nothing. Bombs handed back to mods get a KMBomb component on demand.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using UnityEngine;

public class ModGameCommands : MonoBehaviour
{
	private void Awake()
	{
		KMGameCommands component = base.GetComponent<KMGameCommands>();
		component.OnStartMission += this.StartMission;
		component.OnCauseStrike += this.CauseStrike;
		component.OnStartCustomMission += this.StartCustomMission;
		component.OnGetBombs += this.GetBombs;
		component.OnCreateBomb += this.CreateBomb;
		component.OnRemoveSolvedBomb += this.RemoveSolvedBomb;
	}

	private bool RemoveSolvedBomb(KMBomb bomb)
	{
		// Returns false when the scene, gameplay state or bomb is missing; otherwise it passes on
		// GameplayState.RemoveBomb's result.
		return !(SceneManager.Instance == null) && !(SceneManager.Instance.GameplayState == null) && !(bomb == null) && SceneManager.Instance.GameplayState.RemoveBomb(bomb.GetComponent<Bomb>());
	}

	private KMBomb CreateBomb(string missionId, KMGeneratorSetting generatorSettings, GameObject spawnTarget, string seed)
	{
		KMBomb result = null;
		GeneratorSetting generatorSetting = null;
		if (SceneManager.Instance != null && SceneManager.Instance.GameplayState != null)
		{
			// Settings are chosen in order: the named mission's settings, then a freshly generated
			// freeplay mission when the id is the freeplay id and freeplay settings exist, and
			// finally a conversion of the mod-supplied settings if neither applies.
			if (!string.IsNullOrEmpty(missionId))
			{
				Mission mission = MissionManager.Instance.GetMission(missionId);
				if (mission != null)
				{
					generatorSetting = mission.GeneratorSetting;
				}
				if (missionId == FreeplayMissionGenerator.FREEPLAY_MISSION_ID && GameplayState.FreeplaySettings != null)
				{
					mission = FreeplayMissionGenerator.Generate(GameplayState.FreeplaySettings);
					generatorSetting = mission.GeneratorSetting;
				}
			}
			if (generatorSetting == null)
			{
				generatorSetting = ModMission.CreateGeneratorSettingsFromMod(generatorSettings);
			}
			HoldableSpawnPoint holdableSpawnPoint = HoldableSpawnPoint.CreateHoldableSpawnPoint(spawnTarget, new Vector3(0.102f, 1.25f, -1.05f), Quaternion.Euler(13.5f, 0f, 0f), 2, 2, 3);
			// int.Parse throws on a null or non-numeric seed, so the seed must be a decimal
			// integer string.
			Bomb bomb = SceneManager.Instance.GameplayState.SpawnBomb(generatorSetting, holdableSpawnPoint, int.Parse(seed));
			// A bomb spawned after the round has started is activated at once and its timer is
			// started.
			if (SceneManager.Instance.GameplayState.RoundStarted)
			{
				bomb.WidgetManager.ActivateAllWidgets();
				bomb.ActivateComponents();
				bomb.GetTimer().StartTimer();
			}
			if (KTInputManager.Instance.IsMotionControlMode())
			{
				bomb.GetComponent<Selectable>().ActivateMotionControls();
			}
			// The bomb may lack a KMBomb component, so one is added before it is returned.
			if (bomb.GetComponent<KMBomb>() == null)
			{
				bomb.gameObject.AddComponent<KMBomb>();
			}
			result = bomb.GetComponent<KMBomb>();
		}
		return result;
	}

	private List<KMBomb> GetBombs()
	{
		List<KMBomb> list = new List<KMBomb>();
		if (SceneManager.Instance != null && SceneManager.Instance.GameplayState != null && SceneManager.Instance.GameplayState.Bombs != null)
		{
			foreach (Bomb bomb in SceneManager.Instance.GameplayState.Bombs)
			{
				if (bomb.GetComponent<KMBomb>() == null)
				{
					bomb.gameObject.AddComponent<KMBomb>();
				}
				list.Add(bomb.GetComponent<KMBomb>());
			}
		}
		return list;
	}

	private void StartCustomMission(KMMission mission, string seed)
	{
		if (SceneManager.Instance != null)
		{
			ModMission modMission = ScriptableObject.CreateInstance<ModMission>();
			// The KMMission is copied into a new ModMission whose id and name are both
			// CUSTOM_MISSION_ID.
			modMission.ConfigureFrom(mission, ModMission.CUSTOM_MISSION_ID);
			modMission.name = ModMission.CUSTOM_MISSION_ID;
			SceneManager.Instance.StartCustomMission(modMission, int.Parse(seed));
		}
	}

	public void StartMission(string missionId, string seed)
	{
		if (SceneManager.Instance != null)
		{
			SceneManager.Instance.StartMission(missionId, int.Parse(seed));
		}
	}

	public void CauseStrike(string reason)
	{
		Bomb bomb = this.GetBomb();
		if (bomb != null)
		{
			// The strike is recorded with the reason as the component name and the elapsed time
			// before OnStrike applies it.
			RecordManager.Instance.RecordStrike(new StrikeSource
			{
				ComponentType = ComponentTypeEnum.Mod,
				InteractionType = InteractionTypeEnum.Other,
				Time = bomb.GetTimer().TimeElapsed,
				ComponentName = reason
			});
			bomb.OnStrike(null);
		}
	}

	protected Bomb GetBomb()
	{
		if (SceneManager.Instance == null || SceneManager.Instance.GameplayState == null || SceneManager.Instance.GameplayState.Bomb == null)
		{
			return null;
		}
		return SceneManager.Instance.GameplayState.Bomb;
	}
}
