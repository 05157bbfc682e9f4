/*
 * Builds a dossier page of demo options whose entries flip or cycle fields on the shared
 * DemoManager.Instance.Settings object. CreateEntries picks each entry's starting label from the
 * current setting values through the Get...Term helpers. Each handler changes its setting, plays
 * the press sound and updates the entry's label to match. Every handler also sets settingsChanged,
 * so the settings are written out once, in OnExit, instead of on every press.
 */
using Assets.Scripts.Settings;
using DarkTonic.MasterAudio;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.DossierMenu
{
    /// <summary>
    /// Basic menu containing gameplay options.
    /// </summary>
    public class DemoMenuPage : MenuPage
    {
        /// <summary>
        /// Set by every option handler and cleared in OnExit; it decides whether leaving the page
        /// saves the demo settings.
        /// </summary>
        protected bool settingsChanged;
        protected MenuEntry recordsEntry;
        protected MenuEntry disableAlarmClockEntry;
        protected MenuEntry forgetLastGameSettingsEntry;
        protected MenuEntry customToCEntry;
        protected MenuEntry showInstructionsEntry;

        public override void Initialize()
        {
            base.Initialize();
            menuTerm = "Dossier/title_demooptions";
        }

        public override void CreateEntries()
        {
            entryList = new List<MenuEntry>();
            // Entries appear in the order they are added here. Their initial terms come from the
            // live settings, so reopening the page after a toggle shows the stored state rather
            // than a default.
            disableAlarmClockEntry = AddEntry("DisableAlarmClock", GetDisableAlarmClockTerm(), ToggleAlarmClock);
            forgetLastGameSettingsEntry = AddEntry("ForgetLastGameSettings", GetForgetLastGameSettingsEntryTerm(), ToggleForgetLastGameSettings);
            customToCEntry = AddEntry("CustomToC", "Dossier/button_customTableOfContents", CycleCustomToC);
            showInstructionsEntry = AddEntry("ShowInstructions", GetShowDemoInstructionsTerm(), ToggleShowDemoInstructions);

            AddEntry("Back", "General/menu_back", BackDelegate);

            // Fills the TOC_NAME parameter of the custom table-of-contents label from the enum's
            // name; CycleCustomToC later overwrites it with a term from GetTermForCustomToC.
            Localization.SetParameter("TOC_NAME", DemoManager.Instance.Settings.CustomToC.ToString(), customToCEntry.EntryText.gameObject);
        }

        /// <summary>
        /// Maps the current flag to one of two terms: DisableAlarmClockSound true gives the _yes
        /// term, false the _no term. ToggleAlarmClock calls it again after flipping so the label
        /// follows the new value.
        /// </summary>
        protected string GetDisableAlarmClockTerm()
        {
            return DemoManager.Instance.Settings.DisableAlarmClockSound ? "Dossier/disableAlarmClock_yes" : "Dossier/disableAlarmClock_no";
        }

        protected string GetForgetLastGameSettingsEntryTerm()
        {
            return DemoManager.Instance.Settings.ForgetLastGameSettings ? "Dossier/forgetLastGameSettings_yes" : "Dossier/forgetLastGameSettings_no";
        }

        protected string GetShowDemoInstructionsTerm()
        {
            return DemoManager.Instance.Settings.ShouldShowDemoInstruction ? "Dossier/showDemoInstructions_yes" : "Dossier/showDemoInstructions_no";
        }

        /// <summary>
        /// The setting is flipped before SetTerm so that the term getter reads the new value rather
        /// than the old one.
        /// </summary>
        protected bool ToggleAlarmClock()
        {
            logger.InfoFormat("ToggleAlarmClock");
            MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", transform);
            DemoManager.Instance.Settings.DisableAlarmClockSound = !DemoManager.Instance.Settings.DisableAlarmClockSound;
            disableAlarmClockEntry.SetTerm(GetDisableAlarmClockTerm());

            settingsChanged = true;

            return false;
        }

        protected bool ToggleForgetLastGameSettings()
        {
            logger.InfoFormat("ToggleForgetLastGameSettings");
            MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", transform);
            DemoManager.Instance.Settings.ForgetLastGameSettings = !DemoManager.Instance.Settings.ForgetLastGameSettings;
            forgetLastGameSettingsEntry.SetTerm(GetForgetLastGameSettingsEntryTerm());

            settingsChanged = true;

            return false;
        }

        protected bool ToggleShowDemoInstructions()
        {
            logger.InfoFormat("ToggleDemoInstructions");
            MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", transform);
            DemoManager.Instance.Settings.ShouldShowDemoInstruction = !DemoManager.Instance.Settings.ShouldShowDemoInstruction;
            showInstructionsEntry.SetTerm(GetShowDemoInstructionsTerm());

            settingsChanged = true;

            return false;
        }

        /// <summary>
        /// A two-state cycle: None goes to Conference and Conference goes back to None. Any other
        /// value matches no case and is left as it is, though the sound, label refresh and
        /// settingsChanged still happen.
        /// </summary>
        protected bool CycleCustomToC()
        {
            logger.InfoFormat("CycleCustomToC");
            // Cycle through available options, from None to Conference and then back to None again.
            switch (DemoManager.Instance.Settings.CustomToC)
            {
                case DemoSettings.CustomTableOfContents.None:
                    DemoManager.Instance.Settings.CustomToC = DemoSettings.CustomTableOfContents.Conference;
                    break;
                case DemoSettings.CustomTableOfContents.Conference:
                    DemoManager.Instance.Settings.CustomToC = DemoSettings.CustomTableOfContents.None;
                    break;
            }

            MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", transform);
            Localization.SetParameter("TOC_NAME", GetTermForCustomToC(DemoManager.Instance.Settings.CustomToC), customToCEntry.EntryText.gameObject);

            settingsChanged = true;

            return false;
        }

        /// <summary>
        /// Returns the localization term for the CustomToC value read from the stored settings. It
        /// logs an error and returns an empty string when that value has no case.
        /// </summary>
        protected string GetTermForCustomToC(DemoSettings.CustomTableOfContents tocType)
        {
            switch (DemoManager.Instance.Settings.CustomToC)
            {
                case DemoSettings.CustomTableOfContents.None:
                    return "Dossier/customToC_None";
                case DemoSettings.CustomTableOfContents.Conference:
                    return "Dossier/customToC_Conference";
            }

            logger.ErrorFormat("Cannot find term for custom toc type: {0}", DemoManager.Instance.Settings.CustomToC);
            return String.Empty;
        }

        /// <summary>
        /// The flag is cleared before saving so that a later exit with no new changes skips the
        /// save; base.OnExit runs either way.
        /// </summary>
        protected override bool OnExit()
        {
            if (settingsChanged)
            {
                settingsChanged = false;
                DemoManager.Instance.SaveDemoSettings();
            }

            return base.OnExit();
        }
    }
}
