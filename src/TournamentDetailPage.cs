/*
 * Shows the mission of a tournament round and launches it. SetMission fills the title,
 * description, time, module and strike labels and decides canStartMission. The start button, wired
 * in Start, calls StartMission, which plays feedback and, if a mission is set and startable, hands
 * its ID and the current round's seed to GameplayState before entering gameplay. A null or
 * tutorial mission resets the labels to the tournament-complete title instead.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Missions;
using DarkTonic.MasterAudio;
using Assets.Scripts.Input;
using TMPro;
public class TournamentDetailPage : MonoBehaviour
{
	public MissionIdentifierText TextTitle;
	public TextMeshPro TextDescription;
	public TextMeshPro TextTime;
	public TextMeshPro TextModuleCount;
	public TextMeshPro TextStrikes;

	public Selectable StartButton;

	protected static ILog logger = LogManager.GetLogger(typeof(TournamentDetailPage));

	/// <summary>
	/// Set only in SetMission; StartMission refuses to launch while it is false.
	/// </summary>
	protected bool canStartMission;

	protected Mission currentMission;

	public virtual void Start()
	{
		this.StartButton.OnInteract += new Selectable.OnInteractHandler(this.StartMission);
	}

	public void SetMission(Mission mission)
	{
		this.currentMission = mission;
        if (this.currentMission != null)
        {
            if (!this.currentMission.IsTutorial)
            {
                this.TextTitle.SetTerm(this.currentMission.DisplayNameTerm);
                // The description set here is replaced by an error term below when the mission
                // cannot start, so this order must stay.
                Localization.SetTerm(this.currentMission.DescriptionTerm, this.TextDescription.gameObject);

                int numComponents = currentMission.GeneratorSetting.GetComponentCount();
				// The ceiling is never below 11: with a reported maximum of 10, a 12-component
				// mission is blocked because 12 exceeds 11.
				int maxAllowedComponents = Math.Max(11, ModManager.Instance.GetMaximumModules());
				List<string> missingModules = MissionManager.Instance.GetMissingModuleNames(mission);
				// Missing modules are checked first, so a mission that is both too large and
				// missing modules shows only the missing-modules error.
				if (missingModules.Count > 0)
				{
					canStartMission = false;
					logger.WarnFormat("Mission {0} cannot be started. Missing mod modules: {1}", mission.ID, string.Join(", ", missingModules.ToArray()));
					Localization.SetTerm("BombBinder/error_missingModules", this.TextDescription.gameObject);
					Localization.SetParameter("MISSING_MODULES_LIST", string.Join("\n", missingModules.ToArray()), this.TextDescription.gameObject);
				}
				else if (numComponents > maxAllowedComponents)
				{
					canStartMission = false;
					logger.WarnFormat("Mission {0} cannot be started. No bombs large enough: {1}", mission.ID, string.Join(", ", missingModules.ToArray()));
					Localization.SetTerm("BombBinder/error_needABiggerBomb", this.TextDescription.gameObject);
					Localization.SetParameter("MAX_MODULE_COUNT", maxAllowedComponents.ToString(), this.TextDescription.gameObject);
				}
				else
				{
					canStartMission = true;
				}

				// Time, module and strike labels are filled whether or not the mission can start.
				TimeSpan time = TimeSpan.FromSeconds(this.currentMission.GeneratorSetting.TimeLimit);
                this.TextTime.text = string.Format("{0}:{1:00}", (int)time.TotalMinutes, time.Seconds);
                Localization.SetTerm("BombBinder/txtModuleCount", this.TextModuleCount.gameObject);
                Localization.SetParameter("MODULE_COUNT", numComponents.ToString(), this.TextModuleCount.gameObject);

                int strikeCount = this.currentMission.GeneratorSetting.NumStrikes;
                Localization.SetTerm("BombBinder/txtStrikeCount", this.TextStrikes.gameObject);
                Localization.SetParameter("STRIKE_COUNT", strikeCount.ToString(), this.TextStrikes.gameObject);
            }
            else
            {
                logger.Warn("Tried to show a tutorial with the mission detail page. Use the tutorial page instead.");
                ResetText();
            }
        }
        else
        {
			ResetText();
        }
	}

	protected void ResetText()
	{
		// Used when no playable mission is set; it blanks every label and shows the
		// tournament-complete title.
		this.TextTitle.SetTerm("BombBinder/TournamentComplete");
		Localization.SetTerm("General/EMPTY", this.TextDescription.gameObject);
		Localization.SetTerm("General/EMPTY", this.TextModuleCount.gameObject);
		Localization.SetTerm("General/EMPTY", this.TextStrikes.gameObject);
		this.TextTime.text = string.Empty;
	}

	protected bool StartMission()
	{
		// The press sound and haptic punch play on every press, before the start checks.
		MasterAudio.PlaySound3DAtTransformAndForget("menubuttonpressed", base.transform, 1f, null, 0f, null);
		KTInputManager.Instance.AddInteractionPunch(StartButton.transform.position, AbstractHapticUtil.HapticType.BombBinderButton);
		if (this.currentMission != null && this.canStartMission)
		{
			if (this.currentMission.IsTutorial)
			{
				logger.Warn("Tried to launch a tutorial from the mission detail page. Use the tutorial page instead.");
			}

			if (this.currentMission != null && !this.currentMission.IsTutorial)
			{
				GameplayState.MissionToLoad = this.currentMission.ID;
				// The seed comes from the tournament's current round, so CurrentRoundIndex must be
				// a valid index into Rounds when the button is pressed.
				GameplayState.BombSeedToUse = Assets.Scripts.Tournaments.TournamentManager.Instance.CurrentTournament.Rounds[Assets.Scripts.Tournaments.TournamentManager.Instance.CurrentTournament.CurrentRoundIndex].GetSeed();
				GameplayState.FreeplaySettings = null;
				SceneManager.Instance.EnterGameplayState(false);
			}
		}
		else
		{
			// A strike sound signals that the press was refused.
			MasterAudio.PlaySound3DAtTransformAndForget("strike", base.transform, 1f, null, 0f, null);
		}
		// Every path returns false.
		return false;
	}
}
