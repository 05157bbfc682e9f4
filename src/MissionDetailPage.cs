/*
 * Fills the binder's mission page and decides whether its start button may launch the mission.
 * SetMission writes the texts and records in canStartMission whether all of the mission's modules
 * are installed and its module count fits the largest bomb. StartMission then either refuses with
 * a strike sound or stores the binder position and mission ID and enters gameplay. Null and
 * tutorial missions blank the page instead.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Input;
using Assets.Scripts.Missions;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;

/// <summary>
/// Binder detail page for a mission: name, description, time, module count and strikes, and a
/// start button. Starting is refused when modules are missing or no bomb is large enough.
/// </summary>
public class MissionDetailPage : DetailPage, IAdditionalPageSelectable
{
	public TextMeshPro TextTime;
	public TextMeshPro TextModuleCount;
	public TextMeshPro TextStrikes;

	protected bool canStartMission;

	public override void SetMission(Mission mission, Selectable parent, int curToCIndex, int curTOCPage)
	{
		this.currentMission = mission;
		this.currentTOCIndex = curToCIndex;
		this.currentTOCPage = curTOCPage;
		// Cleared first so that a start allowed for an earlier mission never carries over to this
		// one, including when this one is null or a tutorial.
		canStartMission = false;

		if (this.currentMission != null && !this.currentMission.IsTutorial)
		{
			this.TextTitle.SetTerm(this.currentMission.DisplayNameTerm);
			Localization.SetTerm(this.currentMission.DescriptionTerm, this.TextDescription.gameObject);

			int numComponents = this.currentMission.GeneratorSetting.GetComponentCount();
			// The limit is at least 11 even if mods report a smaller maximum.
			int maxAllowedComponents = Math.Max(11, ModManager.Instance.GetMaximumModules());
			List<string> missingModules = MissionManager.Instance.GetMissingModuleNames(mission);
			// Missing modules are checked first, so a mission that lacks modules and is also too
			// large reports only the missing modules. Either error replaces the description text.
			if (missingModules.Count > 0)
			{
				logger.WarnFormat("Mission {0} cannot be started. Missing mod modules: {1}", mission.ID, string.Join(", ", missingModules.ToArray()));
				Localization.SetTerm("BombBinder/error_missingModules", this.TextDescription.gameObject);
				Localization.SetParameter("MISSING_MODULES_LIST", string.Join("\n", missingModules.ToArray()), this.TextDescription.gameObject);
			}
			else if (numComponents > maxAllowedComponents)
			{
				logger.WarnFormat("Mission {0} cannot be started. No bombs large enough for {1} modules.", mission.ID, numComponents);
				Localization.SetTerm("BombBinder/error_needABiggerBomb", this.TextDescription.gameObject);
				Localization.SetParameter("MAX_MODULE_COUNT", maxAllowedComponents.ToString(), this.TextDescription.gameObject);
			}
			else
			{
				canStartMission = true;
			}

			// Shown as whole minutes and seconds with no hours field, so a limit of 3725 seconds
			// reads 62:05.
			TimeSpan time = TimeSpan.FromSeconds(this.currentMission.GeneratorSetting.TimeLimit);
			this.TextTime.text = string.Format("{0}:{1:00}", (int)time.TotalMinutes, time.Seconds);
			Localization.SetTerm("BombBinder/txtModuleCount", this.TextModuleCount.gameObject);
			Localization.SetParameter("MODULE_COUNT", numComponents.ToString(), this.TextModuleCount.gameObject);
			Localization.SetTerm("BombBinder/txtStrikeCount", this.TextStrikes.gameObject);
			Localization.SetParameter("STRIKE_COUNT", this.currentMission.GeneratorSetting.NumStrikes.ToString(), this.TextStrikes.gameObject);
		}
		else
		{
			if (this.currentMission != null)
			{
				logger.Warn("Tried to show a tutorial with the mission detail page. Use the tutorial page instead.");
			}
			ResetText();
		}

		SetupSelectable(parent);
	}

	protected override void ResetText()
	{
		base.ResetText();
		this.TextTime.text = string.Empty;
		Localization.SetTerm("General/EMPTY", this.TextModuleCount.gameObject);
		Localization.SetTerm("General/EMPTY", this.TextStrikes.gameObject);
	}

	protected override bool StartMission()
	{
		// The press sound and haptic punch come before the checks, so every press gets feedback
		// and a refused press adds the strike sound.
		MasterAudio.PlaySound3DAtTransformAndForget("menubuttonpressed", base.transform);
		KTInputManager.Instance.AddInteractionPunch(StartButton.transform.position, AbstractHapticUtil.HapticType.BombBinderButton);

		if (this.currentMission == null || this.currentMission.IsTutorial || !canStartMission)
		{
			logger.WarnFormat("Mission {0} cannot be started.", this.currentMission == null ? "(null)" : this.currentMission.ID);
			MasterAudio.PlaySound3DAtTransformAndForget("strike", base.transform);
			return false;
		}

		// The binder's place is kept so that the setup room opens it on this page again.
		SetupState.LastBombBinderTOCIndex = currentTOCIndex;
		SetupState.LastBombBinderTOCPage = currentTOCPage;

		logger.InfoFormat("Starting mission {0}", this.currentMission.ID);
		// The bomb seed is left as it is; -1 (the default) picks a random one.
		GameplayState.MissionToLoad = this.currentMission.ID;
		// Freeplay settings and any custom mission left from an earlier game are cleared, so only
		// the mission ID is set for the gameplay state.
		GameplayState.FreeplaySettings = null;
		GameplayState.CustomMission = null;
		SceneManager.Instance.EnterGameplayState(false);
		return false;
	}

	public Selectable ParentSelectable()
	{
		return this.selectable;
	}

	/// <summary>
	/// Cancelling this page runs OnExit, whereas the result pages return no cancel handler.
	/// </summary>
	public Selectable.OnCancelHandler OnCancel()
	{
		return this.OnExit;
	}
}
