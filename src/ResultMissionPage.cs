/*
 * Results page for missions: after the base page is shown, it looks up the mission named in the
 * current game record and shows its time limit, module count and strike count from the mission's
 * generator settings rather than from the run itself.
 */
using System;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using UnityEngine;
using TMPro;

public abstract class ResultMissionPage : ResultPage
{

    public TextMeshPro InitialTime;

    public TextMeshPro NumModules;

    public TextMeshPro NumStrikes;

    public override void ShowResultsPage(OnDismissEvent onDismiss, float delayBeforeInteractionAllowed)
    {
        base.ShowResultsPage(onDismiss, delayBeforeInteractionAllowed);

        GameRecord record = RecordManager.Instance.GetCurrentRecord();
        Assets.Scripts.Missions.Mission mission = MissionManager.Instance.GetMission(record.MissionID);

        TimeSpan time = TimeSpan.FromSeconds(mission.GeneratorSetting.TimeLimit);
        // 95 seconds formats as 1:35; seconds always take two digits.
        this.InitialTime.text = string.Format("{0}:{1:00}", (int)time.TotalMinutes, time.Seconds);
        int componentCount = mission.GeneratorSetting.GetComponentCount();
        Localization.SetTerm("BombBinder/txtModuleCount", this.NumModules.gameObject);
        Localization.SetParameter("MODULE_COUNT", componentCount.ToString(), this.NumModules.gameObject);

        int strikeCount = mission.GeneratorSetting.NumStrikes;
        Localization.SetTerm("BombBinder/txtStrikeCount", this.NumStrikes.gameObject);
        Localization.SetParameter("STRIKE_COUNT", strikeCount.ToString(), this.NumStrikes.gameObject);
    }
}
