// The bomb manual on screen: the in-game interactive manual, the second-screen manual and the stand-alone manual scene.
using System.Collections.Generic;
using Assets.Scripts.AutomatedTesting;
using Assets.Scripts.Input;
using EngineStandIn;
using InControl;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The in-game tests drive the manual with the main bot's pad. The second-screen and
    /// stand-alone tests drive it with a second pad plugged in through the harness.
    /// </summary>
    public class ManualTests
    {
        [Fact]
        public void TheInGameManualBrowsesThumbnailsOpensAPageTurnsZoomsAndShowsTwoPages()
        {
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                Assert.True(GameHarness.BootToSetupRoomWithManual());
                GameHarness.MenuBot bot = GameHarness.NewMenuBot();
                // OpenInGameManual opens the manual from the setup room with the bot and returns
                // the object that holds the InteractiveManual.
                InteractiveManual manual = GameHarness.OpenInGameManual(bot).InteractiveManual;
                InteractiveManualGridView grid = manual.GridView;
                InteractiveManualLargePageView large = manual.LargePageView;
                Assert.Equal(Scenes.ManualPageCount, grid.ThumbnailsParent.GetComponentsInChildren<ManualPageThumbnail>().Length);
                // There is one thumbnail per manual page, in rows of six.
                Assert.Equal(6, grid.GetComponent<Selectable>().ChildRowLength);

                // Right, then down a row of six: the seventh page after the first.
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeSelectionRight()));
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeSelectionDown()));
                // From index 0, right gives 1 and down adds a row of six, giving 7. The label's
                // term number is one more than the zero-based index.
                Assert.Equal(7, grid.CurrentPageIndex);
                Assert.Equal("Manual/page8", Localization.GetTerm(grid.PageNameLabel.gameObject));

                Assert.True(GameHarness.RunMainBot(bot, bot.Select()));
                Assert.Equal(InteractiveManual.ViewEnum.LargePages, manual.CurrentView);
                Assert.False(grid.gameObject.activeSelf);
                // Selecting the thumbnail opens the large view on the same index, with the grid
                // hidden.
                Assert.Same(manual.ManualPageMaterials[7], large.PageSingle.sharedMaterial);
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeSelectionRight()));
                Assert.True(GameHarness.RunMainBot(bot, bot.RightBumper()));
                // The two presses together move the single page from index 7 to index 9.
                Assert.Same(manual.ManualPageMaterials[9], large.PageSingle.sharedMaterial);

                Assert.True(GameHarness.RunMainBot(bot, bot.HoldRightTrigger(20)));
                // Holding the right trigger for 20 zooms in past the default single-page zoom.
                Assert.True(large.PageSingleScalePivot.transform.localScale.y > large.DefaultSinglePageZoom);

                Assert.True(GameHarness.RunMainBot(bot, bot.FourthButton()));
                Assert.True(large.SideBySidePanning.activeSelf);
                Assert.False(large.PageSingle.gameObject.activeSelf);
                // With index 9 current, the spread shows 8 on the left and 9 on the right, in
                // place of the single page.
                Assert.Same(manual.ManualPageMaterials[8], large.PageLeft.sharedMaterial);
                Assert.Same(manual.ManualPageMaterials[9], large.PageRight.sharedMaterial);

                // Start opens the manual's help; the room's menu hotkey stays off while the manual has the input.
                Assert.True(GameHarness.RunMainBot(bot, bot.Menu()));
                Assert.True(manual.IsHelpOverlayEnabled());
                // While the help is shown, the dossier is not the held object, so the menu press
                // did not reach the room.
                Assert.NotSame(Object.FindObjectOfType<MainMenu>().FloatingHoldable, KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable());
                Assert.True(GameHarness.RunMainBot(bot, bot.Menu()));
                Assert.True(Engine.RunUntil(() => !manual.IsHelpOverlayEnabled(), 120));

                Assert.True(GameHarness.RunMainBot(bot, bot.Back()));
                Assert.Equal(InteractiveManual.ViewEnum.GridView, manual.CurrentView);
                // Back from the spread returns to the grid on index 8, the spread's left page,
                // rather than 9.
                Assert.Equal(8, grid.CurrentPageIndex);

                // Closed again, the input leaves the manual's mode.
                Assert.True(GameHarness.RunMainBot(bot, bot.Back()));
                // The manual counts as closed only when it is inactive and the fader has stopped.
                Assert.True(Engine.RunUntil(() => !manual.gameObject.activeInHierarchy && !ScreenFaderUtil.StateChangeFader.IsFading, 120));
                Assert.Empty(log.Errors);
            }
        }

        [Fact]
        public void TheSecondScreenManualWaitsForThePlayerThenForASecondPadThatDrivesIt()
        {
            GameHarness.NewWorld();
            GameHarness.Boot();
            // Made by the title where the platform has a second screen (a headset's monitor).
            Object.Instantiate(Resources.Load<GameObject>("PC/Prefabs/SecondScreenManager"));
            // The second screen's states are checked only once the title listens for continue.
            Assert.True(Engine.RunUntil(() => GameHarness.Title != null && GameHarness.Title.IsListeningForContinue, 900));
            SecondScreenInteractiveManual screen = SecondScreenManager.Instance.InteractiveManualSecondScreen;
            Assert.True(Engine.RunUntil(() => screen.WaitingForVRInstructions.activeSelf, 120));
            // Before the player presses anything, the second screen shows its waiting text and
            // logo, and the manual stays hidden.
            Assert.False(screen.InteractiveManual.gameObject.activeSelf);
            Assert.True(screen.Logo.activeSelf);

            GameHarness.PressSelectOnTitle();
            Assert.True(Engine.RunUntil(() => screen.VRReadyInstructions.activeSelf, 900));
            // A press on the player's own pad does not take the second screen.
            GameHarness.MenuBot player = GameHarness.NewMenuBot();
            Assert.True(GameHarness.RunMainBot(player, player.Back()));
            Engine.Run(5);
            Assert.False(screen.InteractiveManual.gameObject.activeSelf);
            // The second pad is plugged in only after the player's press has been shown not to
            // count.
            KTVirtualGamepadDevice pad = GameHarness.PlugInSecondPad();
            GameHarness.Tap(pad, InputControlType.Action1);

            Assert.True(Engine.RunUntil(() => screen.InteractiveManual.gameObject.activeSelf, 60));
            Assert.False(screen.Logo.activeSelf);
            // The second screen's device list holds only the new pad, while the player's pad
            // remains the current device.
            Assert.Equal(new List<InputDevice> { pad }, KTInputManager.CurrentSecondScreenDevices);
            Assert.Same(player.Pad, KTInputManager.CurrentDevice);
            // The manual takes no input while the loading overlay is up (the main scene is still loading).
            Assert.True(LoadingOverlay.Instance.IsVisible);
            GameHarness.Tap(pad, InputControlType.DPadRight);
            Engine.Run(5);
            // The first right press is swallowed, so the page stays at index 0; once the overlay
            // is gone, the next press moves to index 1.
            Assert.Equal(0, screen.InteractiveManual.GridView.CurrentPageIndex);
            Assert.True(Engine.RunUntil(() => !LoadingOverlay.Instance.IsVisible, 900));
            GameHarness.Tap(pad, InputControlType.DPadRight);
            Assert.True(Engine.RunUntil(() => screen.InteractiveManual.GridView.CurrentPageIndex == 1, 60));
        }

        [Fact]
        public void TheStandAloneManualTakesThePadThatPressesAButton()
        {
            GameHarness.NewWorld();
            // The manual scene is booted with no pad attached, so the pad plugged in next is the
            // only one.
            InteractiveManual manual = GameHarness.BootManualTestScene();
            KTVirtualGamepadDevice pad = GameHarness.PlugInSecondPad();

            // The first button press hands the pad to the manual (and opens nothing); then it moves through it.
            GameHarness.Tap(pad, InputControlType.Action1);
            Engine.Run(5);
            Assert.Equal(InteractiveManual.ViewEnum.GridView, manual.CurrentView);
            GameHarness.Tap(pad, InputControlType.DPadRight);
            Assert.True(Engine.RunUntil(() => manual.GridView.CurrentPageIndex == 1, 30));
            GameHarness.Tap(pad, InputControlType.Action1);
            Assert.True(Engine.RunUntil(() => manual.CurrentView == InteractiveManual.ViewEnum.LargePages, 30));
            // The second Action1 opens the large view on the page chosen in the grid, index 1.
            Assert.Same(manual.ManualPageMaterials[1], manual.LargePageView.PageSingle.sharedMaterial);
        }
        [Fact]
        public void PagesAndZoomStayInRangeTheSpreadPastTheLastPageIsBlankAndANarrowScreenHasNoSpreads()
        {
            GameHarness.NewWorld();
            InteractiveManual manual = GameHarness.BootManualTestScene();
            InteractiveManualLargePageView large = manual.LargePageView;
            GameHarness.MenuPad pad = new GameHarness.MenuPad();
            InputManager.AttachDevice(pad);
            // Two Action1 presses are needed: the first hands over the pad and the second opens
            // the large view on index 0.
            GameHarness.Tap(pad, InputControlType.Action1);
            Engine.Run(5);
            GameHarness.Tap(pad, InputControlType.Action1);
            Assert.True(Engine.RunUntil(() => manual.CurrentView == InteractiveManual.ViewEnum.LargePages, 30));

            // The page is set past the end and then pushed further by a bumper, but it stays on
            // the last page, index count minus 1.
            large.ShowPage(Scenes.ManualPageCount + 5);
            GameHarness.Tap(pad, InputControlType.RightBumper);
            Engine.Run(5);
            Assert.Same(manual.ManualPageMaterials[Scenes.ManualPageCount - 1], large.PageSingle.sharedMaterial);
            GameHarness.Tap(pad, InputControlType.LeftTrigger, true);
            Engine.Run(60);
            GameHarness.Release(pad, InputControlType.LeftTrigger);
            Engine.Run(5);
            // Holding the left trigger for 60 zooms out, and the scale stops at 1 rather than
            // going lower.
            Assert.Equal(1f, large.PageSingleScalePivot.transform.localScale.y);

            // The last page (23rd) is a spread's left page; its right page does not exist.
            GameHarness.Tap(pad, InputControlType.Action4);
            Engine.Run(5);
            Assert.True(large.SideBySidePanning.activeSelf);
            Assert.Same(manual.ManualPageMaterials[Scenes.ManualPageCount - 1], large.PageLeft.sharedMaterial);
            // The right half of the spread is disabled instead of showing a page.
            Assert.False(large.PageRight.enabled);
            // At the runner's six times speed, the zoom snaps back to the smallest and stops there.
            Time.timeScale = 6f;
            large.Zoom(0.13f);
            Engine.Run(30);
            // The time scale is put back to 1 before the next steps run.
            Time.timeScale = 1f;
            // The spread's scale ends at 1 after the zoom.
            Assert.Equal(1f, large.SideBySidePivot.transform.localScale.x);
            // This press leaves the spread, so the narrow-screen check starts from the single
            // page.
            GameHarness.Tap(pad, InputControlType.Action4);
            Engine.Run(5);

            // A 1280 by 1024 screen is reported as not supporting spreads. The next Action4 press
            // must therefore leave the single page showing and the spread hidden.
            Assert.False(large.UpdateIsSideBySideViewSupported(1280, 1024));
            GameHarness.Tap(pad, InputControlType.Action4);
            Engine.Run(5);
            Assert.False(large.SideBySidePanning.activeSelf);
            Assert.True(large.PageSingle.gameObject.activeSelf);
        }
    }
}
