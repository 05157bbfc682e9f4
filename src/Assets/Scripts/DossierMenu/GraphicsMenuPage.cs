/*
 * Builds the graphics options page of the dossier menu. It has plus/minus rows for anti-aliasing,
 * display mode and resolution, a second-screen mode row that exists only in VR mode, and Apply and
 * Back buttons. Initialize loads the resolution list and reads the current anti-aliasing,
 * resolution and fullscreen state into index fields, which the plus/minus handlers then step
 * within bounds and mirror into the localized row text. Anti-aliasing and second-screen choices
 * are written to player settings as soon as they change and saved when the page is exited. Apply
 * pushes the selected anti-aliasing, resolution and display mode, and in VR the second-screen
 * mode, to the platform and screen.
 */
using Assets.Scripts.Input;
using Assets.Scripts.Platform;
using Assets.Scripts.Settings;
using Assets.Scripts.Utility;
using BombGame;
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.DossierMenu
{
    public class GraphicsMenuPage : MenuPage
    {
        /// <summary>
        /// Pairs a second-screen mode with the localization term shown for it in its row.
        /// </summary>
        protected struct SecondScreenMode
        {
            public SecondScreenManager.SecondScreenModeEnum Mode;
            public string Term;
        }

        protected MenuEntryPlusMinus antiAliasingEntry;
        protected MenuEntryPlusMinus secondScreenModeEntry;
        protected MenuEntryPlusMinus graphicsModeEntry;
        protected MenuEntryPlusMinus resolutionEntry;

        protected MenuEntry ApplyEntry;

        protected MenuEntry BackEntry;
        
        /// <summary>
        /// Anti-aliasing sample count, seeded from player settings and then stepped among 0, 2, 4
        /// and 8 by the handlers.
        /// </summary>
        protected int currentAA;
        /// <summary>
        /// Index into secondScreenModes, not the enum value itself.
        /// </summary>
        protected int currentSecondScreenMode;
        /// <summary>
        /// Index into GraphicsUtil.GraphicsModes.
        /// </summary>
        protected int currentGraphicsMode;
        /// <summary>
        /// Index into resolutions; Apply and UpdateResolutionValueText both read the list at this
        /// index.
        /// </summary>
        protected int currentResolutionIndex;
        /// <summary>
        /// Set when anti-aliasing or second-screen mode changes; OnExit saves player settings only
        /// while it is true and then clears it.
        /// </summary>
        protected bool settingsChanged;

        protected List<Resolution> resolutions;
        protected List<SecondScreenMode> secondScreenModes;

        public GraphicsMenuPage()
        {
            // List order defines what the minus and plus buttons step through: index 0 is the
            // static logo and the last index is the mirrored VR view.
            secondScreenModes = new List<SecondScreenMode> {
                new SecondScreenMode { Mode = SecondScreenManager.SecondScreenModeEnum.StaticLogo, Term = "Dossier/secondscreen_none" },
                new SecondScreenMode { Mode = SecondScreenManager.SecondScreenModeEnum.InteractiveManual, Term = "Dossier/secondscreen_manual" },
                new SecondScreenMode { Mode = SecondScreenManager.SecondScreenModeEnum.MirroredVR, Term = "Dossier/secondscreen_mirror" }
            };
        }

        public override void Initialize()
        {
            // Fetched before base.Initialize and before the index lookup below, which searches
            // this list.
            resolutions = GraphicsUtil.GetValidResolutions();

            base.Initialize();

            currentAA = PlayerSettingsManager.Instance.PlayerSettings.AntiAliasing;
            
            // If the active resolution is not found, index 0 is used, so
            // resolutions[currentResolutionIndex] stays in range as long as the list is not empty.
            if (!GraphicsUtil.ContainsResolution(resolutions, GraphicsUtil.GetCurrentResolution(), out currentResolutionIndex))
            {
                logger.ErrorFormat("'Current resolution' is not a part of the resolution list. This should never happen. Falling back to index 0...");
                currentResolutionIndex = 0;
            }

            // Maps the live fullscreen flag into GraphicsUtil.GraphicsModes: index 1 when
            // fullscreen, 0 when windowed.
            currentGraphicsMode = Screen.fullScreen ? 1 : 0;

            if (AbstractPlatformUtil.Instance.IsVRMode())
            {
                InitializeVR();
            }
            else
            {
                InitializeNonVR();
            }

            // These calls dereference the entry fields, so the entries built by CreateEntries must
            // exist by now. The second-screen text is refreshed only inside InitializeVR, because
            // its entry is created only in VR mode.
            UpdateAntiAliasingText();
            UpdateGraphicsModeText();
            UpdateResolutionValueText();
            UpdateResolutionLabel();
        }

        private void InitializeNonVR()
        {
            menuTerm = "Dossier/title_graphics";
        }

        private void InitializeVR()
        {
            menuTerm = "Dossier/title_vrgraphics";

            // Finds the list index of the manager's active mode; if no entry matches,
            // currentSecondScreenMode keeps its previous value, which is 0 on the first run.
            for(int i = 0; i < secondScreenModes.Count; i++)
            {
                if (secondScreenModes[i].Mode == SecondScreenManager.Instance.CurrentMode)
                {
                    currentSecondScreenMode = i;
                    break;
                }
            }

            UpdateSecondScreenModeText();
        }

        /// <summary>
        /// Entries are added in display order. The VR branch adds the second-screen row and gives
        /// the display mode and resolution rows different entry names, while the non-VR branch
        /// leaves secondScreenModeEntry null.
        /// </summary>
        public override void CreateEntries()
        {
            entryList = new List<MenuEntry>();
            
            antiAliasingEntry = AddPlusMinusEntry(
                "Anti-Aliasing",
                "Dossier/label_antiAliasing",
                GetAntiAliasingTerm(),
                DecreaseAntiAliasing,
                IncreaseAntiAliasing
            );

            if (AbstractPlatformUtil.Instance.IsVRMode())
            {
                secondScreenModeEntry = AddPlusMinusEntry(
                    "SecondScreenMode",
                    "Dossier/label_secondScreen",
                    GetSecondScreenModeTerm(),
                    DecreaseSecondScreenMode,
                    IncreaseSecondScreenMode
                );

                graphicsModeEntry = AddPlusMinusEntry(
                    "SecondScreenGraphicsMode",
                    "Dossier/label_graphicsMode",
                    GetGraphicsModeTerm(),
                    DecreaseGraphicsMode,
                    IncreaseGraphicsMode
                );

                // Resolution rows start from a fixed term whose X and Y parameters are filled in
                // by UpdateResolutionValueText.
                resolutionEntry = AddPlusMinusEntry(
                    "SecondScreenResolution",
                    "Dossier/label_resolution",
                    "Dossier/resolution_value",
                    DecreaseResolution,
                    IncreaseResolution
                );
            }
            else
            {
                graphicsModeEntry = AddPlusMinusEntry(
                    "GraphicsMode",
                    "Dossier/label_graphicsMode",
                    GetGraphicsModeTerm(),
                    DecreaseGraphicsMode,
                    IncreaseGraphicsMode
                );

                resolutionEntry = AddPlusMinusEntry(
                    "Resolution",
                    "Dossier/label_resolution",
                    "Dossier/resolution_value",
                    DecreaseResolution,
                    IncreaseResolution
                );
            }

            ApplyEntry = AddEntry(
               "Apply",
               "Dossier/button_apply",
               Apply
            );

            BackEntry = AddEntry(
                "Back",
                "General/menu_back",
                BackDelegate
            );
        }

        /// <summary>
        /// Steps the display mode index down, stopping at 0, and refreshes the row text. The choice
        /// takes effect only on Apply and is not written to player settings. Sound and haptic
        /// feedback play even when the index is already at the bound.
        /// </summary>
        protected bool DecreaseGraphicsMode()
        {
            if(currentGraphicsMode > 0)
            {
                currentGraphicsMode--;
            }

            UpdateGraphicsModeText();

            logger.InfoFormat("DecreaseGraphicsMode: " + graphicsModeEntry.Value.text);

            MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", transform);

            KTInputManager.Instance.AddInteractionPunch(graphicsModeEntry.MinusEntry.transform.position, AbstractHapticUtil.HapticType.DossierPress, 1f, 0.75f, 0.3f);

            return false;
        }

        /// <summary>
        /// The upper bound is the last index of GraphicsUtil.GraphicsModes.
        /// </summary>
        protected bool IncreaseGraphicsMode()
        {
            if (currentGraphicsMode < GraphicsUtil.GraphicsModes.Count - 1)
            {
                currentGraphicsMode++;
            }

            UpdateGraphicsModeText();

            logger.InfoFormat("IncreaseGraphicsMode: " + graphicsModeEntry.Value.text);

            MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", transform);

            KTInputManager.Instance.AddInteractionPunch(graphicsModeEntry.PlusEntry.transform.position, AbstractHapticUtil.HapticType.DossierPress, 1f, 0.75f, 0.3f);

            return false;
        }

        /// <summary>
        /// Moves to the previous entry of resolutions, clamped at 0; like the display mode, it
        /// takes effect only on Apply.
        /// </summary>
        protected bool DecreaseResolution()
        {
            if (currentResolutionIndex > 0)
            {
                currentResolutionIndex--;
            }

            UpdateResolutionValueText();
            logger.InfoFormat("DecreaseResolution: " + resolutionEntry.Value.text);

            MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", transform);

            KTInputManager.Instance.AddInteractionPunch(resolutionEntry.MinusEntry.transform.position, AbstractHapticUtil.HapticType.DossierPress, 1f, 0.75f, 0.3f);

            return false;
        }

        protected bool IncreaseResolution()
        {
            if (currentResolutionIndex < resolutions.Count - 1)
            {
                currentResolutionIndex++;
            }

            UpdateResolutionValueText();
            logger.InfoFormat("IncreaseResolution: " + resolutionEntry.Value.text);

            MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", transform);

            KTInputManager.Instance.AddInteractionPunch(resolutionEntry.PlusEntry.transform.position, AbstractHapticUtil.HapticType.DossierPress, 1f, 0.75f, 0.3f);

            return false;
        }

        /// <summary>
        /// Steps the sample count down the ladder 8, 4, 2, 0 by thresholds, so values between steps
        /// also land on a step: 8 or more becomes 4, 4 to 7 becomes 2, and anything below 4 becomes
        /// 0 (3 becomes 0, 2 becomes 0). The result goes straight into player settings and marks
        /// the page changed even if it did not move.
        /// </summary>
        protected bool DecreaseAntiAliasing()
        {
            if (currentAA >= 8)
            {
                currentAA = 4;
            }
            else if (currentAA >= 4)
            {
                currentAA = 2;
            }
            else
            {
                currentAA = 0;
            }

            UpdateAntiAliasingText();

            logger.InfoFormat("DecreaseAntiAliasing: " + antiAliasingEntry.Value.text);
            PlayerSettingsManager.Instance.PlayerSettings.AntiAliasing = currentAA;
            settingsChanged = true;

            MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", transform);

            KTInputManager.Instance.AddInteractionPunch(antiAliasingEntry.MinusEntry.transform.position, AbstractHapticUtil.HapticType.DossierPress, 1f, 0.75f, 0.3f);

            return false;
        }

        /// <summary>
        /// Mirror of DecreaseAntiAliasing: 0 or less becomes 2, 1 or 2 becomes 4, and anything
        /// above 2 becomes 8, so 3 jumps to 8 and 8 stays 8.
        /// </summary>
        protected bool IncreaseAntiAliasing()
        {
            if (currentAA <= 0)
            {
                currentAA = 2;
            }
            else if (currentAA <= 2)
            {
                currentAA = 4;
            }
            else
            {
                currentAA = 8;
            }

            UpdateAntiAliasingText();

            logger.InfoFormat("IncreaseAntiAliasing: " + antiAliasingEntry.Value.text);
            PlayerSettingsManager.Instance.PlayerSettings.AntiAliasing = currentAA;
            settingsChanged = true;

            MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", transform);

            KTInputManager.Instance.AddInteractionPunch(antiAliasingEntry.PlusEntry.transform.position, AbstractHapticUtil.HapticType.DossierPress, 1f, 0.75f, 0.3f);

            return false;
        }

        /// <summary>
        /// Unlike the other handlers, this updates the setting, log and changed flag only when the
        /// index actually moves; the second screen switches to the new mode only in Apply.
        /// </summary>
        protected bool DecreaseSecondScreenMode()
        {
            if(currentSecondScreenMode > 0)
            {
                currentSecondScreenMode--;
                PlayerSettingsManager.Instance.PlayerSettings.SecondScreenMode = secondScreenModes[currentSecondScreenMode].Mode;

                logger.InfoFormat("DecreaseSecondScreenMode: " + secondScreenModes[currentSecondScreenMode].Term);

                UpdateSecondScreenModeText();
                settingsChanged = true;
            }

            MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", transform);

            KTInputManager.Instance.AddInteractionPunch(secondScreenModeEntry.MinusEntry.transform.position, AbstractHapticUtil.HapticType.DossierPress, 1f, 0.75f, 0.3f);

            return false;
        }

        protected bool IncreaseSecondScreenMode()
        {
            if (currentSecondScreenMode < secondScreenModes.Count - 1)
            {
                currentSecondScreenMode++;
                PlayerSettingsManager.Instance.PlayerSettings.SecondScreenMode = secondScreenModes[currentSecondScreenMode].Mode;

                logger.InfoFormat("IncreaseSecondScreenMode: " + secondScreenModes[currentSecondScreenMode].Term);

                UpdateSecondScreenModeText();
                settingsChanged = true;
            }

            MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", transform);

            KTInputManager.Instance.AddInteractionPunch(secondScreenModeEntry.PlusEntry.transform.position, AbstractHapticUtil.HapticType.DossierPress, 1f, 0.75f, 0.3f);

            return false;
        }

        /// <summary>
        /// Saves player settings once per visit that had changes; the flag is cleared first, so a
        /// later exit with no new changes does not save again.
        /// </summary>
        protected override bool OnExit()
        {
            if (settingsChanged)
            {
                settingsChanged = false;
                PlayerSettingsManager.Instance.SavePlayerSettings();
            }

            return base.OnExit();
        }

        /// <summary>
        /// Applies the pending selections: in VR the second-screen mode via SecondScreenManager,
        /// then anti-aliasing, then the resolution and fullscreen flag of the chosen graphics mode,
        /// which is also reported to the platform layer. Like every handler here, it returns false.
        /// </summary>
        public bool Apply()
        {
            if (AbstractPlatformUtil.Instance.IsVRMode())
            {
                SecondScreenManager.Instance.SwitchMode(secondScreenModes[currentSecondScreenMode].Mode);
            }

            AbstractPlatformUtil.Instance.SetAntiAliasing(currentAA);
            Resolution resolution = resolutions[currentResolutionIndex];
            GraphicsMode mode = GraphicsUtil.GraphicsModes[currentGraphicsMode];

            Screen.SetResolution(resolution.width, resolution.height, mode.FullScreen);
            AbstractPlatformUtil.Instance.ResolutionChanged(resolution.width, resolution.height, mode.FullScreen);

            // The resolution row label follows the applied display mode, so it is refreshed here
            // and in Initialize but not while the mode is only being stepped.
            UpdateResolutionLabel();

            return false;
        }

        /// <summary>
        /// Fullscreen modes label the row with the render quality term, and windowed modes with the
        /// resolution term.
        /// </summary>
        protected void UpdateResolutionLabel()
        {
            GraphicsMode mode = GraphicsUtil.GraphicsModes[currentGraphicsMode];

            if (mode.FullScreen)
            {
                Localization.SetTerm("Dossier/label_renderQuality", resolutionEntry.Label.gameObject);
            }
            else
            {
                Localization.SetTerm("Dossier/label_resolution", resolutionEntry.Label.gameObject);
            }
        }

        /// <summary>
        /// A count of 0 selects the off text; any other count uses the value term, whose AA_VALUE
        /// parameter UpdateAntiAliasingText sets.
        /// </summary>
        protected string GetAntiAliasingTerm()
        {
            if (currentAA == 0)
            {
                return "Dossier/antialiasing_off";
            }
            else
            {
                return "Dossier/antialiasing_value";
            }
        }

        protected string GetSecondScreenModeTerm()
        {
            return secondScreenModes[currentSecondScreenMode].Term;
        }

        protected string GetGraphicsModeTerm()
        {
            GraphicsMode mode = GraphicsUtil.GraphicsModes[currentGraphicsMode];
            return mode.Term;
        }

        protected void UpdateAntiAliasingText()
        {
            Localization.SetTerm(GetAntiAliasingTerm(), antiAliasingEntry.Value.gameObject);
            Localization.SetParameter("AA_VALUE", currentAA.ToString(), antiAliasingEntry.Value.gameObject);
        }

        protected void UpdateSecondScreenModeText()
        {
            Localization.SetTerm(GetSecondScreenModeTerm(), secondScreenModeEntry.Value.gameObject);
        }

        protected void UpdateGraphicsModeText()
        {
            Localization.SetTerm(GetGraphicsModeTerm(), graphicsModeEntry.Value.gameObject);
        }

        protected void UpdateResolutionValueText()
        {
            // Fills the X and Y parameters of the resolution term; for example, a 1920 by 1080
            // entry sets X to 1920 and Y to 1080.
            Resolution resolution = resolutions[currentResolutionIndex];
            Localization.SetParameter("X", resolution.width.ToString(), resolutionEntry.Value.gameObject);
            Localization.SetParameter("Y", resolution.height.ToString(), resolutionEntry.Value.gameObject);
        }
    }
}
