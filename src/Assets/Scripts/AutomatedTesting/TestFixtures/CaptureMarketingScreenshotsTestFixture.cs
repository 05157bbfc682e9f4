/*
 * Stages scenes in the game and saves them as 1280x720 PNG screenshots through defuseBot: the
 * freeplay device, each page of the game overview, three freeplay bombs with fixed settings and
 * seeds, and the in-game manual. Awake forces English and a windowed 1280x720 resolution so
 * captures match that size. Setup turns on the unlock-all-missions and in-game-manual cheats
 * before returning to the setup room. Each bomb scene disables keypad localization, then picks up
 * the bomb, solves some modules, poses it and waits before capturing.
 */
using System.Collections;
using Assets.Scripts.Missions;
using Assets.Scripts.Settings;
using Assets.Scripts.Props;
using I2.Loc;
using static ScreenFaderUtil;
using UnityEngine;
using Object = UnityEngine.Object;
using Screen = UnityEngine.Screen;

namespace Assets.Scripts.AutomatedTesting.TestFixtures
{
    public class CaptureMarketingScreenshotsTestFixture : TestFixture
    {
        /// <summary>
        /// These values set the window resolution, the screenshot size and the size part of every
        /// output filename, so changing them changes all three.
        /// </summary>
        private int imageWidth = 1280;
        private int imageHeight = 720;

        public CaptureMarketingScreenshotsTestFixture() : base() { }

        /// <summary>
        /// base.Awake runs first, and the window is then set to the capture size with fullscreen
        /// off (the third argument is false).
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            Localization.ChangeLanguageByLanguageCode("en");

            Screen.SetResolution(imageWidth, imageHeight, false);
        }

        [OneTimeSetup]
        [Setup]
        public IEnumerator GoToSetupRoom()
        {
            // Both cheats are enabled before GoToSetupRoom is awaited.
            Cheats.Instance.EnableCheat(Cheats.CheatEnum.UnlockAllMissions);
            Cheats.Instance.EnableCheat(Cheats.CheatEnum.AllowInGameManual);
            yield return defuseBot.GoToSetupRoom();
        }

        [Test]
        public IEnumerator CaptureFreeplayDevice()
        {
            // A FreeplayDevice must exist in the current scene, because FindObjectOfType returns
            // null otherwise and GetComponent then throws. The 2-second wait comes after the
            // pickup and before the capture.
            FreeplayDevice fpd = FindObjectOfType<FreeplayDevice>();
            yield return defuseBot.PickupHoldable(fpd.GetComponent<FloatingHoldable>());
            yield return new WaitForSeconds(2.0f);
            string customFilename = string.Format("Screenshots/marketing/LANG/freeplaydevice-{0}x{1}_LANG.png", imageWidth, imageHeight);
            yield return defuseBot.TakeScreenshot(imageWidth, imageHeight, customFilename);
        }


        [Test]
        public IEnumerator CaptureGameOverview()
        {
            yield return defuseBot.StartMission(new TestMissionData { MissionID = MissionManager.GAME_OVERVIEW_MISSION_ID });
            yield return defuseBot.WaitForState(SceneManager.State.Unlock);

            // Note:  We can't use defuseBot.HandleGameOverview here, because it uses screenshot comparisons,
            //        which won't work if the game was started with a different resolution
            yield return defuseBot.WaitForScreen<LearnMoreScreen>();
            yield return new WaitForSeconds(2.0f);

            // nonVRScreen is null if the current screen has no LearnMoreScreenNonVR; the loop
            // below then never runs and only the first page is captured.
            LearnMoreScreenNonVR nonVRScreen = MenuManager.Instance.CurrentScreen.GetComponent<LearnMoreScreenNonVR>();
            // The counter is post-incremented as each filename is built, so files are numbered 0,
            // 1, 2 in capture order and only pages that are actually captured advance it.
            int gameOverviewScreenCount = 0;

            string customFilename = string.Format("Screenshots/marketing/LANG/gameoverview-{0}-{1}x{2}_LANG.png", gameOverviewScreenCount++, imageWidth, imageHeight);
            yield return defuseBot.TakeScreenshot(imageWidth, imageHeight, customFilename);

            // Keeps paging while the current selectable's parent is the non-VR screen's
            // Selectable; each pass selects Children[1] and waits 2 seconds. A shot is taken only
            // while the scene is still in Unlock, so a press that ends the overview adds no file.
            // The loop stops once the selection leaves the screen.
            while (KTInputManager.Instance.SelectableManager.GetCurrentSelectable() != null &&
                   KTInputManager.Instance.SelectableManager.GetCurrentSelectable().Parent != null &&
                   nonVRScreen != null &&
                   KTInputManager.Instance.SelectableManager.GetCurrentSelectable().Parent == nonVRScreen.GetComponent<Selectable>())
            {
                yield return defuseBot.ChangeToAndSelect(nonVRScreen.GetComponent<Selectable>().Children[1]);
                yield return new WaitForSeconds(2.0f);

                if (SceneManager.Instance.CurrentState == SceneManager.State.Unlock)
                {
                    customFilename = string.Format("Screenshots/marketing/LANG/gameoverview-{0}-{1}x{2}_LANG.png", gameOverviewScreenCount++, imageWidth, imageHeight);
                    yield return defuseBot.TakeScreenshot(imageWidth, imageHeight, customFilename);
                }
            }
        }


        [Test]
        public IEnumerator CaptureBomb()
        {
            yield return defuseBot.StartMission(new TestMissionData
            {
                MissionID = FreeplayMissionGenerator.FREEPLAY_MISSION_ID,
                FreeplaySettings = new FreeplaySettings { HasNeedy = true, IsHardCore = false, ModuleCount = 11, Time = 260 },
                OverrideBombSeed = true,
                RequestedBombSeed = 4
            });
            // Keypad text is disabled only after this wait, because DisableKeypadLoc affects only
            // the keypads present at the moment it runs.
            yield return defuseBot.WaitForState(SceneManager.State.Gameplay);

            // Disable the keypad localized text (since that text can't be replaced in a screenshot, it may contain details like a secret bomb code)
            DisableKeypadLoc();

            Bomb bomb = FindObjectOfType<Bomb>();
            yield return defuseBot.PickupHoldable(bomb.GetComponent<FloatingHoldable>());

            // Three modules are solved while the bomb is held, then it is dropped and picked up
            // again before turning left. The 20-second wait passes before the screenshot.
            yield return defuseBot.SolveSingleModule();
            yield return defuseBot.SolveSingleModule();
            yield return defuseBot.SolveSingleModule();
            yield return defuseBot.DropHoldable();

            yield return defuseBot.PickupHoldable(bomb.GetComponent<FloatingHoldable>());
            yield return defuseBot.RotateLeft();

            yield return new WaitForSeconds(20.0f);

            string customFilename = string.Format("Screenshots/marketing/LANG/gameplay-{0}x{1}_LANG.png", imageWidth, imageHeight);
            yield return defuseBot.TakeScreenshot(imageWidth, imageHeight, customFilename);
        }


        [Test]
        public IEnumerator CaptureBomb2()
        {
            // This is a hardcore bomb with 8 modules, seed 10, Time 130 and no needy. One module
            // is solved, there is no rotation, and a 13-second wait comes before the capture.
            yield return defuseBot.StartMission(new TestMissionData
            {
                MissionID = FreeplayMissionGenerator.FREEPLAY_MISSION_ID,
                FreeplaySettings = new FreeplaySettings { HasNeedy = false, IsHardCore = true, ModuleCount = 8, Time = 130 },
                OverrideBombSeed = true,
                RequestedBombSeed = 10
            });
            yield return defuseBot.WaitForState(SceneManager.State.Gameplay);

            // Disable the keypad localized text (since that text can't be replaced in a screenshot, it may contain details like a secret bomb code)
            DisableKeypadLoc();

            Bomb bomb = FindObjectOfType<Bomb>();
            yield return defuseBot.PickupHoldable(bomb.GetComponent<FloatingHoldable>());

            yield return defuseBot.SolveSingleModule();
            yield return defuseBot.DropHoldable();

            yield return defuseBot.PickupHoldable(bomb.GetComponent<FloatingHoldable>());

            yield return new WaitForSeconds(13.0f);

            string customFilename = string.Format("Screenshots/marketing/LANG/gameplay2-{0}x{1}_LANG.png", imageWidth, imageHeight);
            yield return defuseBot.TakeScreenshot(imageWidth, imageHeight, customFilename);
        }


        [Test]
        public IEnumerator CaptureEmergencyLightBomb()
        {
            yield return defuseBot.StartMission(new TestMissionData
            {
                MissionID = FreeplayMissionGenerator.FREEPLAY_MISSION_ID,
                FreeplaySettings = new FreeplaySettings { HasNeedy = true, IsHardCore = false, ModuleCount = 11, Time = 60 },
                OverrideBombSeed = true,
                RequestedBombSeed = 8
            });
            yield return defuseBot.WaitForState(SceneManager.State.Gameplay);

            // Disable the keypad localized text (since that text can't be replaced in a screenshot, it may contain details like a secret bomb code)
            DisableKeypadLoc();

            // Only the first EmergencyLight found is changed, and its OnDutyCycle is set before
            // the bomb is picked up. The call throws if no light exists.
            EmergencyLight eLight = FindObjectOfType<EmergencyLight>();
            eLight.OnDutyCycle = 99999f;

            Bomb bomb = FindObjectOfType<Bomb>();
            yield return defuseBot.PickupHoldable(bomb.GetComponent<FloatingHoldable>());

            yield return defuseBot.SolveSingleModule();
            yield return defuseBot.SolveSingleModule();
            yield return defuseBot.DropHoldable();

            yield return defuseBot.PickupHoldable(bomb.GetComponent<FloatingHoldable>());
            yield return defuseBot.RotateRight();

            yield return new WaitForSeconds(6.0f);

            string customFilename = string.Format("Screenshots/marketing/LANG/gameplay-red-{0}x{1}_LANG.png", imageWidth, imageHeight);
            yield return defuseBot.TakeScreenshot(imageWidth, imageHeight, customFilename);
        }


        [Test]
        public IEnumerator CaptureInGameManual()
        {
            // No mission is started here; the ManualHoldable is looked up in whatever scene the
            // setup step left, and that step also enabled AllowInGameManual.
            ManualHoldable manual = Object.FindObjectOfType<ManualHoldable>();
            yield return defuseBot.PickupHoldable(manual.GetComponent<FloatingHoldable>());
            // The selection moves to the continue button only after the state-change fade has
            // finished, and the button is selected after a 1-second pause.
            yield return new WaitUntil(() => { return !StateChangeFader.IsFading; });
            yield return defuseBot.ChangeToAndSelect(manual.ContinueButton);
            yield return new WaitForSeconds(1.0f);
            yield return defuseBot.Select();

            // Twelve ChangeSelectionRight calls, in four groups of three, move the selection right
            // twelve times before the capture.
            yield return defuseBot.ChangeSelectionRight();
            yield return defuseBot.ChangeSelectionRight();
            yield return defuseBot.ChangeSelectionRight();

            yield return defuseBot.ChangeSelectionRight();
            yield return defuseBot.ChangeSelectionRight();
            yield return defuseBot.ChangeSelectionRight();

            yield return defuseBot.ChangeSelectionRight();
            yield return defuseBot.ChangeSelectionRight();
            yield return defuseBot.ChangeSelectionRight();

            yield return defuseBot.ChangeSelectionRight();
            yield return defuseBot.ChangeSelectionRight();
            yield return defuseBot.ChangeSelectionRight();

            // The camera is found by object name; GameObject.Find returns null for a missing or
            // inactive object, and GetComponent would then throw. Unlike the other captures, this
            // filename has no _LANG suffix, and the call passes two true flags and this camera.
            Camera cam = GameObject.Find("SecondScreenOrthoCamera").GetComponent<Camera>();
            string customFilename = string.Format("Screenshots/marketing/LANG/in-game-manual-{0}x{1}.png", imageWidth, imageHeight);
            yield return defuseBot.TakeScreenshot(imageWidth, imageHeight, customFilename, true, true, cam);
        }

        #region KeypadLocalizationDisablers
        /// <summary>
        /// Disables every Localize component on each keypad present and on its active children,
        /// since GetComponentsInChildren skips inactive objects by default.
        /// </summary>
        protected void DisableKeypadLoc()
        {
            KeypadComponent[] keypads = UnityEngine.Object.FindObjectsOfType<KeypadComponent>();

            foreach (KeypadComponent keypad in keypads)
            {
                Localize[] components = keypad.GetComponentsInChildren<Localize>();

                foreach (Localize component in components)
                {
                    component.enabled = false;
                }
            }
        }
        #endregion

        [Teardown]
        public IEnumerator Teardown()
        {
            yield return defuseBot.GoToSetupRoom();
        }
    }
}
