/*
 * Results page for freeplay runs: after the base page is shown, it reads the current game record
 * and fills the time, module count, needy and hardcore labels from its freeplay settings through
 * localization terms and parameters.
 */
using System;
using Assets.Scripts.Records;
using Assets.Scripts.Missions;
using UnityEngine;
using Assets.Scripts.Props;
using TMPro;

public abstract class ResultFreeplayPage : ResultPage
{
    public TextMeshPro FreeplayTime;

    public TextMeshPro FreeplayModules;

    public TextMeshPro FreeplayNeedy;

    public TextMeshPro FreeplayHardcore;
    public override void ShowResultsPage(OnDismissEvent onDismiss, float delayBeforeInteractionAllowed)
    {
        base.ShowResultsPage(onDismiss, delayBeforeInteractionAllowed);

        GameRecord record = RecordManager.Instance.GetCurrentRecord();
        MissionName.SetTerm("Missions/freeplay_DisplayName");

        TimeSpan time = TimeSpan.FromSeconds(record.FreeplaySettings.Time);
        // Minutes come from TotalMinutes, so they do not wrap at an hour: 3725 seconds shows as
        // 62:05.
        this.FreeplayTime.text = string.Format("{0}:{1:00}", (int)time.TotalMinutes, time.Seconds);
        int componentCount =record.FreeplaySettings.ModuleCount;
        Localization.SetTerm("BombBinder/txtModuleCount", this.FreeplayModules.gameObject);
        Localization.SetParameter("MODULE_COUNT", componentCount.ToString(), this.FreeplayModules.gameObject);
        string Needytracker = record.FreeplaySettings.HasNeedy ? "BombBinder/results_NeedyOn" : "BombBinder/results_NeedyOff";
        // For the custom mission ID the needy label is blanked with the empty term instead of
        // showing on or off.
        if (record.MissionID==ModMission.CUSTOM_MISSION_ID)
        {
            Needytracker = "General/EMPTY";
        }
        Localization.SetTerm(Needytracker, this.FreeplayNeedy.gameObject);
        string Hardcore = record.FreeplaySettings.IsHardCore ? "BombBinder/results_HardcoreOn" : "BombBinder/results_HardcoreOff";
        Localization.SetTerm(Hardcore, this.FreeplayHardcore.gameObject);
    }
}
