/*
 * Builds the top-level gameplay dossier page, whose set of entries depends on demo settings,
 * motion-control mode and VR mode, all read once when the entries are created. The Options entry,
 * and the Demo Options entry when present, get the parent's matching page Selectables as children,
 * so selecting them leads into those pages. Each time the page is shown, the return or restart
 * entry is hidden outside the Gameplay scene state and the layout is refreshed.
 */
using Assets.Scripts.Platform;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.DossierMenu
{
    /// <summary>
    /// Basic menu containing gameplay options.
    /// </summary>
    public class GameplayMenuPage : MenuPage
    {
        protected MenuEntry optionsMenuEntry;
        protected MenuEntry demoMenuEntry;
        protected MenuEntry returnToSetupEntry;

        public override void CreateEntries()
        {
            entryList = new List<MenuEntry>();
            optionsMenuEntry = AddEntry("Options", "Dossier/button_options", ShowOptionsMenu);

            // Only show the demo options button if we need to.
            if (DemoManager.Instance.Settings.ShowDemoSettingsMenu)
            {
                demoMenuEntry = AddEntry("DemoOptions", "Dossier/button_demoOptions", ShowDemoMenu);
            }

            if (KTInputManager.Instance.IsMotionControlMode())
            {
                AddEntry("ResetRoom", "Dossier/button_resetRoom", CommonMenuUtil.ResetRoom);
            }

            // Since we are playing on a VR device, the resetting orientation option must not be omitted.
            if (AbstractPlatformUtil.Instance.IsVRMode())
            {
                AddEntry("ResetOrientation", "Dossier/button_resetOrientation", ResetOrientation);
            }

            // Exactly one of these two entries is created and stored in returnToSetupEntry, so
            // Show can hide whichever one exists.
            if (DemoManager.Instance.Settings.ShowRestartDemoLabels)
            {
                returnToSetupEntry = AddEntry("RestartDemo", "Dossier/button_restartDemo", CommonMenuUtil.RestartDemo);
            }
            else
            {
                returnToSetupEntry = AddEntry("ReturnToSetupRoom", "Dossier/button_returnToSetupRoom", ReturnToSetupRoom);
            }

            optionsMenuEntry.Children = new Selectable[]
            {
                Parent.OptionsMenuPage.GetComponent<Selectable>()
            };
            // Repeats the earlier check because demoMenuEntry is only assigned when
            // ShowDemoSettingsMenu is true.
            if (DemoManager.Instance.Settings.ShowDemoSettingsMenu)
            {
                demoMenuEntry.Children = new Selectable[]
                {
                    Parent.DemoMenuPage.GetComponent<Selectable>()
                };
            }
        }

        public override void Show(float titleTypeDelay, bool playSound = true)
        {
            // The entry is hidden in every state except Gameplay. RefreshLayout runs before
            // base.Show so that the page is laid out with the updated visibility.
            returnToSetupEntry.IsHidden = (SceneManager.Instance.CurrentState == SceneManager.State.Gameplay) ? false : true;
            RefreshLayout();
            base.Show(titleTypeDelay, playSound);
        }

        protected bool ReturnToSetupRoom()
        {
            logger.InfoFormat("ReturnToSetupRoom");
            SceneManager.Instance.ReturnToSetupState();

            // Selection is cleared after requesting the setup state; unlike ResetOrientation, this
            // handler returns true.
            KTInputManager.Instance.ClearSelection();
            return true;
        }

        public bool ResetOrientation()
        {
            logger.InfoFormat("ResetOrientation");
            AbstractPlatformUtil.Instance.PlayerController.FadeAndRecenterCamera();
            DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", transform);
            return false;
        }
    }
}
