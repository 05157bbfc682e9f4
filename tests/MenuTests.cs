// The setup room's menus (the in-game manual, the dossier hotkey, the dossier title menu, the controls poster,
// the version label, dossier pages, leaderboards in the binder, localization, the screen stack,
// the freeplay briefcase's limits; rules of sound and graphics pages, languages, result pages, the cover, the tutorial page).
using System.Collections.Generic;
using System.IO;
using Assets.Scripts;
using Assets.Scripts.AutomatedTesting;
using Assets.Scripts.DossierMenu;
using Assets.Scripts.Leaderboards;
using Assets.Scripts.Missions;
using Assets.Scripts.Progression;
using Assets.Scripts.Records;
using Assets.Scripts.Settings;
using EngineStandIn;
using Events;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test boots its own scene through GameHarness and drives it with a bot or with direct
    /// calls. xUnit builds a new instance for every test and calls Dispose after it, so per-test
    /// cleanup belongs in Dispose.
    /// </summary>
    public class MenuTests : System.IDisposable
    {
        public void Dispose()
        {
            // Languages are reset after every test, so a test that switches to "fr" or "de" does
            // not change the starting language seen by the next one.
            GameHarness.ResetLanguages();
        }

        /// <summary>
        /// Looked up through SceneManager.Instance on every read rather than cached, so it always
        /// refers to the setup room of the scene the current test booted.
        /// </summary>
        private static SetupRoom Room
        {
            get { return SceneManager.Instance.SetupState.Room.GetComponent<SetupRoom>(); }
        }

        [Fact]
        public void TheManualHoldableOpensTheInGameManualAndBackClosesIt()
        {
            // MainErrorLog collects errors logged while the block runs, and the test ends by
            // requiring that the whole open-and-close round trip logged none.
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                Assert.True(GameHarness.BootToSetupRoomWithManual());
                Assert.NotNull(Room.ManualHoldable);
                GameHarness.MenuBot bot = GameHarness.NewMenuBot();
                // Nullable so that null means the event never fired; the later True and then False
                // checks prove it fired once on opening and again on closing.
                bool? viewed = null;
                GameEvents.OnViewManual += on => viewed = on;

                Assert.True(GameHarness.RunMainBot(bot, bot.PickupHoldable(Room.ManualHoldable.GetComponent<FloatingHoldable>())));
                Assert.True(Room.ManualHoldable.GetComponent<Animator>().GetBool("IsOpen"));
                // Waits for the state-change fade to end before selecting Continue, since a manual
                // toggle during a fade is refused, as the next test shows.
                Assert.True(Engine.RunUntil(() => !ScreenFaderUtil.StateChangeFader.IsFading, 120));
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(Room.ManualHoldable.ContinueButton)));
                InGameManual manual = null;
                // The manual is found by type once it exists, and the wait also requires the fade
                // to be over before its state is checked, within 120 frames.
                Assert.True(Engine.RunUntil(() => (manual = Object.FindObjectOfType<InGameManual>()) != null && !ScreenFaderUtil.StateChangeFader.IsFading, 120));
                Assert.True(manual.gameObject.activeSelf);
                Assert.True(viewed);
                // While the manual is shown the player camera rig is switched off; it must be
                // active again after Back.
                Assert.False(SceneManager.Instance.PlayerController.CameraRig.gameObject.activeSelf);
                Assert.Equal(InteractiveManual.ViewEnum.GridView, manual.InteractiveManual.CurrentView);

                Assert.True(GameHarness.RunMainBot(bot, bot.Back()));
                // Back deactivates the manual object rather than destroying it, so the wait is on
                // activeSelf.
                Assert.True(Engine.RunUntil(() => !manual.gameObject.activeSelf && !ScreenFaderUtil.StateChangeFader.IsFading, 120));
                Assert.False(viewed);
                Assert.True(SceneManager.Instance.PlayerController.CameraRig.gameObject.activeSelf);
                // Selection returns to the same Continue button that opened the manual.
                Assert.Same(Room.ManualHoldable.ContinueButton, KTInputManager.Instance.SelectableManager.GetCurrentSelectable());
                Assert.Empty(log.Errors);
            }
        }

        [Fact]
        public void WithoutTheCheatThePCRoomHasNoManualAndAToggleDuringAFadeIsRefused()
        {
            // Booted without the manual cheat: neither the room's field nor any ManualHoldable
            // anywhere in the scene may exist.
            Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
            Assert.Null(Room.ManualHoldable);
            Assert.Null(Object.FindObjectOfType<ManualHoldable>());

            // A fade to black is started first, so the toggle request must return false; running
            // 90 more frames checks that no manual appears once the fade completes.
            ScreenFaderUtil.StateChangeFader.FadeToBlack(1f, false, null);
            Assert.False(SceneManager.Instance.SetupState.ToggleInGameManual());
            Engine.Run(90);
            Assert.Null(Object.FindObjectOfType<InGameManual>());
        }

        [Fact]
        public void TheControlsPosterShowsTheManualWebsite()
        {
            Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
            ControlsPoster poster = Room.GetComponentInChildren<ControlsPoster>(true);

            // The poster sits two levels below the room transform, under an intermediate parent.
            Assert.Same(Room.transform, poster.transform.parent.parent);
            // The text variant showing the manual website is active while the no-URL variant is
            // hidden.
            Assert.True(poster.ManualText.gameObject.activeSelf);
            Assert.False(poster.ManualTextNoURL.gameObject.activeSelf);
        }

        [Fact]
        public void TheDossierShowsTheNotAvailableVersionWithoutBuildInfo()
        {
            Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
            DossierGameVersion version = Room.MainMenu.GetComponentInChildren<DossierGameVersion>(true);
            // The version object stays inactive until the dossier is picked up.
            Assert.False(version.gameObject.activeSelf);
            DefuseBot bot = GameHarness.MainBot();

            Assert.True(GameHarness.RunMainBot(bot, bot.PickupHoldable(Room.MainMenu.FloatingHoldable)));
            Engine.Run(2);

            Assert.True(version.GameVersionText.gameObject.activeInHierarchy);
            // With no build info the label's own text stays empty; the shown value comes from the
            // GAME_VERSION localization parameter, which holds the not-available term in place of
            // a version string.
            Assert.True(string.IsNullOrEmpty(version.GameVersionText.text));
            I2.Loc.LocalizationParamsManager parameters = version.GameVersionText.GetComponent<I2.Loc.LocalizationParamsManager>();
            Assert.Equal("Dossier/label_notAvailable", parameters.GetParameterValue("GAME_VERSION"));
        }
        [Fact]
        public void TheMenuHotkeyInTheControlsTutorialHandsOverTheDossierUntilItIsPutDown()
        {
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
                GameHarness.MenuBot bot = GameHarness.NewMenuBot();
                // Starts the controls tutorial mission through the bot, then confirms the intro
                // screen to reach the tutorial screen itself.
                Assert.True(GameHarness.RunMainBot(bot, bot.StartMission(new TestMissionData { MissionID = Assets.Scripts.Missions.MissionManager.CONTROLS_TUTORIAL_MISSION_ID })));
                Assert.True(GameHarness.RunMainBot(bot, bot.WaitForScreen<ControlsTutorialIntro>()));
                Assert.True(GameHarness.RunMainBot(bot, bot.Select()));
                Assert.True(GameHarness.RunMainBot(bot, bot.WaitForScreen<ControlsTutorialScreen>()));
                ControlsTutorialScreen tutorial = (ControlsTutorialScreen)MenuManager.Instance.CurrentScreen;
                // The menu hotkey is only tried once the tutorial reaches its SelectBomb step,
                // waiting up to 300 frames.
                Assert.True(Engine.RunUntil(() => tutorial.CurrentState == ControlsTutorialScreen.State.SelectBomb, 300));

                Assert.True(GameHarness.RunMainBot(bot, bot.Menu()));
                DossierTitleMenuScreen screen = null;
                // The dossier title screen is found by type, and the wait also requires that the
                // held floating holdable is that screen's dossier, so control has really passed to
                // it.
                Assert.True(Engine.RunUntil(() => (screen = Object.FindObjectOfType<DossierTitleMenuScreen>()) != null
                    && KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable() == screen.MainMenu.FloatingHoldable, 300));
                // The dossier records that it was opened over the controls tutorial.
                Assert.Equal(DossierTitleMenuScreen.DossierMode.ControlsTutorialScreen, screen.Mode);
                // The tutorial stays MenuManager's current screen; the dossier opens on top of it
                // rather than replacing it.
                Assert.Same(tutorial, MenuManager.Instance.CurrentScreen);

                // Back out of the setup page, then put the dossier down.
                Assert.True(GameHarness.RunMainBot(bot, bot.Back()));
                Assert.True(GameHarness.RunMainBot(bot, bot.Back()));
                // Waits until the screen compares equal to null, which for a Unity object also
                // holds once it is destroyed.
                Assert.True(Engine.RunUntil(() => screen == null, 600));
                // When the dossier is gone, selection returns to the first bomb and the tutorial
                // is still at SelectBomb, so the hotkey neither advanced nor reset it.
                Assert.Same(tutorial.Bomb1.GetComponent<Selectable>(), KTInputManager.Instance.SelectableManager.GetCurrentSelectable());
                Assert.Equal(ControlsTutorialScreen.State.SelectBomb, tutorial.CurrentState);
                Assert.Empty(log.Errors);
            }
        }

        [Fact]
        public void LearnMoreOnTheKeypadPushesTheWalkthroughOverItAndPopsBack()
        {
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                Assert.True(GameHarness.BootToMainScene());
                DefuseBot bot = GameHarness.MainBot();
                // The same overview handling is used to move on to the keypad verification screen.
                Assert.True(GameHarness.RunMainBot(bot, bot.HandleGameOverview()));
                Assert.True(GameHarness.RunMainBot(bot, bot.WaitForScreen<VerificationScreen>()));
                VerificationScreen keypad = (VerificationScreen)MenuManager.Instance.CurrentScreen;

                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(keypad.LearnMoreButton)));
                Assert.True(GameHarness.RunMainBot(bot, bot.WaitForScreen<LearnMoreScreen>()));
                // Sixty frames let the push transition settle before depths and positions are
                // compared.
                Engine.Run(60);
                // The pushed walkthrough moves the keypad one level down the stack: depth 1, still
                // active, at the second stack position, while the screen on top has depth 0.
                Assert.Equal(1, keypad.DepthLevel);
                Assert.True(keypad.gameObject.activeSelf);
                Assert.Equal(MenuManager.Instance.StackLocalPositionSteps[1], keypad.transform.localPosition);
                Assert.Equal(0, MenuManager.Instance.CurrentScreen.DepthLevel);

                // Handling the overview again on the walkthrough must pop back to the very same
                // keypad instance, not a new one.
                Assert.True(GameHarness.RunMainBot(bot, bot.HandleGameOverview()));
                Assert.True(GameHarness.RunMainBot(bot, bot.WaitForScreen<VerificationScreen>()));
                Assert.Same(keypad, MenuManager.Instance.CurrentScreen);
                Engine.Run(60);
                Assert.Equal(0, keypad.DepthLevel);
                // Popped back, the keypad is at depth 0 and at the stack origin, and the current
                // selectable is one of its children.
                Assert.Equal(Vector3.zero, keypad.transform.localPosition);
                Assert.Same(keypad.GetComponent<Selectable>(), KTInputManager.Instance.SelectableManager.GetCurrentSelectable().Parent);
                Assert.Empty(log.Errors);
            }
        }

        [Fact]
        public void TheSetupPageListsOptionsLanguageAndQuitAndQuitEndsTheGame()
        {
            Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
            MainMenu dossier = Room.MainMenu;
            DefuseBot bot = GameHarness.MainBot();

            Assert.True(GameHarness.RunMainBot(bot, bot.PickupHoldable(dossier.FloatingHoldable)));
            // Names are read from the setup page's child selectables in order, so the assertion
            // also fixes the order Options, Language, QuitGame.
            string[] entries = System.Array.ConvertAll(dossier.SetupMenuPage.GetComponent<Selectable>().Children, c => c.name);
            Assert.Equal(new[] { "Options", "Language", "QuitGame" }, entries);

            Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(GameHarness.Entry(dossier.SetupMenuPage, "QuitGame"))));
            // Right after Quit the scene manager is already Transitioning; the engine's quit
            // request and the Quitting state only arrive after the transition, within 600 frames.
            Assert.Equal(SceneManager.State.Transitioning, SceneManager.Instance.CurrentState);
            Assert.True(Engine.RunUntil(() => Engine.QuitRequested, 600));
            Assert.Equal(SceneManager.State.Quitting, SceneManager.Instance.CurrentState);
        }

        [Fact]
        public void DuringARoundTheDossierOffersTheWayBackToTheSetupRoom()
        {
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                // Boots with RecordUnlockStepsDone(false), unlike most tests here, which pass
                // true.
                Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(false)));
                GameHarness.MenuBot bot = GameHarness.NewMenuBot();
                Assert.True(GameHarness.RunMainBot(bot, bot.StartMission(new TestMissionData { MissionID = "firsttime" })));
                // Reaching Gameplay after a mission start gets a long bound of 3000 frames.
                Assert.True(GameHarness.RunMainBot(bot, bot.WaitForState(SceneManager.State.Gameplay), 3000));
                MainMenu dossier = Object.FindObjectOfType<MainMenu>();

                Assert.True(GameHarness.RunMainBot(bot, bot.Menu()));
                // During gameplay the menu hotkey opens the gameplay page rather than the setup
                // page.
                Assert.True(Engine.RunUntil(() => dossier.GameplayMenuPage.gameObject.activeSelf, 120));
                string[] entries = System.Array.ConvertAll(dossier.GameplayMenuPage.GetComponent<Selectable>().Children, c => c.name);
                // That page offers only Options and ReturnToSetupRoom, in that order.
                Assert.Equal(new[] { "Options", "ReturnToSetupRoom" }, entries);
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(GameHarness.Entry(dossier.GameplayMenuPage, "ReturnToSetupRoom"))));

                Assert.True(GameHarness.RunMainBot(bot, bot.WaitForState(SceneManager.State.Setup), 3000));
                // Leaving mid-round through the dossier must not mark the mission as beaten.
                Assert.False(ProgressionManager.Instance.HasBeatenMission("firsttime"));
                Assert.Empty(log.Errors);
            }
        }

        [Fact]
        public void TheOptionsPageTogglesVibrationAndSavesOnLeaving()
        {
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
                MainMenu dossier = Room.MainMenu;
                // The player settings file under the persistent data path is read directly to tell
                // when the settings are actually written.
                string settingsFile = Path.Combine(Application.persistentDataPath, "playerSettings.xml");
                DefuseBot bot = GameHarness.MainBot();
                Assert.True(GameHarness.RunMainBot(bot, bot.PickupHoldable(dossier.FloatingHoldable)));
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(GameHarness.Entry(dossier.SetupMenuPage, "Options"))));
                // Outside WithSteamRunning the options page has no ShowLeaderboards entry at all,
                // so Entry returns null.
                Assert.Null(GameHarness.Entry(dossier.OptionsMenuPage, "ShowLeaderboards"));
                MenuEntry vibration = GameHarness.Entry(dossier.OptionsMenuPage, "Vibration").GetComponent<MenuEntry>();
                // Rumble starts enabled, so the entry shows the yes term.
                Assert.Equal("Dossier/vibration_yes", Localization.GetTerm(vibration.EntryText.gameObject));

                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(vibration.GetComponent<Selectable>())));
                // Selecting the entry flips the setting and its label at once, but the file must
                // not contain the change yet.
                Assert.False(PlayerSettingsManager.Instance.PlayerSettings.RumbleEnabled);
                Assert.Equal("Dossier/vibration_no", Localization.GetTerm(vibration.EntryText.gameObject));
                Assert.DoesNotContain("<RumbleEnabled>false</RumbleEnabled>", File.ReadAllText(settingsFile));

                // Leaving the page with Back returns to the setup page and only then writes the
                // settings file.
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(GameHarness.Entry(dossier.OptionsMenuPage, "Back"))));
                Assert.True(dossier.SetupMenuPage.gameObject.activeSelf);
                Assert.Contains("<RumbleEnabled>false</RumbleEnabled>", File.ReadAllText(settingsFile));
                Assert.Empty(log.Errors);
            }
        }

        [Fact]
        public void WithLeaderboardsTheOptionsPageTurnsThemOffAndTheBinderHidesThem()
        {
            // WithSteamRunning wraps the whole test so the options page offers the
            // ShowLeaderboards entry.
            GameHarness.WithSteamRunning(() =>
            {
                Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
                MainMenu dossier = Room.MainMenu;
                DefuseBot bot = GameHarness.MainBot();
                Assert.True(GameHarness.RunMainBot(bot, bot.PickupHoldable(dossier.FloatingHoldable)));
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(GameHarness.Entry(dossier.SetupMenuPage, "Options"))));

                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(GameHarness.Entry(dossier.OptionsMenuPage, "ShowLeaderboards"))));
                Assert.False(PlayerSettingsManager.Instance.PlayerSettings.ShowLeaderBoards);
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(GameHarness.Entry(dossier.OptionsMenuPage, "Back"))));
                Assert.Contains("<ShowLeaderBoards>false</ShowLeaderBoards>", File.ReadAllText(Path.Combine(Application.persistentDataPath, "playerSettings.xml")));

                // A score is submitted after leaderboards are turned off, so a hidden page below
                // comes from the setting and not from an empty board; the no-score case is covered
                // separately.
                GameHarness.SubmitLeaderboardScore("firsttime", 125432);
                Assert.True(GameHarness.RunMainBot(bot, bot.GoToMissionDetailPage(new TestMissionData { MissionID = "firsttime" }, false)));
                // 120 frames give the binder time to show a leaderboard if it were going to.
                Engine.Run(120);
                Assert.False(Room.BombBinder.LeaderboardPage.gameObject.activeSelf);
            });
        }

        [Fact]
        public void TheMissionDetailPageShowsTheMissionsLeaderboard()
        {
            GameHarness.WithSteamRunning(() =>
            {
                Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
                GameHarness.SubmitLeaderboardScore("firsttime", 125432);
                DefuseBot bot = GameHarness.MainBot();

                Assert.True(GameHarness.RunMainBot(bot, bot.GoToMissionDetailPage(new TestMissionData { MissionID = "firsttime" }, false)));

                LeaderboardPage page = Room.BombBinder.LeaderboardPage;
                // The board can fill in after the detail page opens, so the test waits up to 300
                // frames for the first row to become active.
                Assert.True(Engine.RunUntil(() => page.gameObject.activeSelf && page.DisplayEntries[0].gameObject.activeSelf, 300));
                Assert.True(Room.BombBinder.BackPage.activeSelf);
                Assert.True(page.ListObjects.activeSelf);
                Assert.False(page.ErrorObjects.activeSelf);
                // One submitted score gives a single row at rank 1, with the second row hidden;
                // 125432 is expected as "2:05.43", which matches 125.432 seconds written as
                // minutes, seconds and hundredths.
                Assert.Equal("1", page.DisplayEntries[0].Rank.text);
                Assert.Equal("2:05.43", page.DisplayEntries[0].Time.text);
                Assert.False(page.DisplayEntries[1].gameObject.activeSelf);
                // The board starts by listing all players, with the button offering friends.
                Assert.Equal("BombBinder/leaderboard_allplayers", Localization.GetTerm(page.Subtitle.gameObject));
                Assert.Equal("BombBinder/leaderboard_viewfriends", Localization.GetTerm(page.ButtonLabel.gameObject));

                // Pressing the button sets the shared services flag to friends only and swaps both
                // terms: the subtitle to friends-only and the button to view-all.
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(page.Button)));
                Assert.True(Assets.Scripts.Services.AbstractServices.Instance.LeaderboardsShowFriends);
                Assert.Equal("BombBinder/leaderboard_friendsonly", Localization.GetTerm(page.Subtitle.gameObject));
                Assert.Equal("BombBinder/leaderboard_viewall", Localization.GetTerm(page.ButtonLabel.gameObject));
            });
        }

        [Fact]
        public void WithoutScoresTheDetailPageShowsNoLeaderboard()
        {
            GameHarness.WithSteamRunning(() =>
            {
                Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
                DefuseBot bot = GameHarness.MainBot();

                Assert.True(GameHarness.RunMainBot(bot, bot.GoToMissionDetailPage(new TestMissionData { MissionID = "firsttime" }, false)));
                // No score is submitted here, so after 120 frames the detail page is up without a
                // leaderboard page.
                Engine.Run(120);

                Assert.True(Room.BombBinder.MissionDetailPage.gameObject.activeSelf);
                Assert.False(Room.BombBinder.LeaderboardPage.gameObject.activeSelf);
                // The detail page then has exactly two selectable children.
                Assert.Equal(2, Room.BombBinder.MissionDetailPage.GetComponent<Selectable>().Children.Length);
            });
        }

        [Fact]
        public void ALeaderboardWithThePlayerNearTheBottomKeepsItsLastNineRows()
        {
            // Twenty entries are added in descending order, rank 20 down to 1, with the player at
            // rank 19, so the method must sort them ascending before trimming.
            List<LeaderboardEntry> entries = new List<LeaderboardEntry>();
            for (int rank = 20; rank > 0; rank--)
            {
                entries.Add(new LeaderboardEntry { Rank = rank, IsMe = rank == 19 });
            }
            LeaderboardCommon.SortAndTrimEntries(entries);
            // Nine entries are kept, ranks 12 through 20: with the player at 19 and only one rank
            // below it, the kept block is the last nine of the board rather than one centred on
            // the player.
            Assert.Equal(new[] { 12, 13, 14, 15, 16, 17, 18, 19, 20 }, entries.ConvertAll(e => e.Rank));
        }

        [Fact]
        public void TheCreditsScrollWithoutOtherPlatformsTextAndToggleToTheLicences()
        {
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
                MainMenu dossier = Room.MainMenu;
                CreditsMenuPage credits = dossier.CreditsMenuPage;
                DefuseBot bot = GameHarness.MainBot();
                Assert.True(GameHarness.OpenOptionsEntry(bot, dossier, "Credits"));

                Assert.True(credits.gameObject.activeSelf);
                // The credits must start with the localized title, keep the PC text while dropping
                // the <pc> tag itself, and contain no Console text.
                string text = credits.CreditsText.text;
                Assert.StartsWith(Localization.GetLocalizedString("Dossier/title_credits"), text);
                Assert.Contains("PC", text);
                Assert.DoesNotContain("<pc>", text);
                Assert.DoesNotContain("Console", text);
                // Scrolling is measured through the font material's _VertexOffsetY, which must be
                // larger after 120 frames than at the start.
                float offset = credits.CreditsText.fontMaterial.GetFloat("_VertexOffsetY");
                Engine.Run(120);
                Assert.True(credits.CreditsText.fontMaterial.GetFloat("_VertexOffsetY") > offset);

                // The toggle entry swaps which text is visible, and the scroller's Text moves to
                // the licence text so the licences scroll in place of the credits.
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(credits.ToggleEntry.GetComponent<Selectable>())));
                Assert.True(credits.LicenseText.gameObject.activeSelf);
                Assert.False(credits.CreditsText.gameObject.activeSelf);
                Assert.Same(credits.LicenseText, credits.TextScroller.Text);
                Assert.Empty(log.Errors);
            }
        }

        [Fact]
        public void TheDemoOptionsPageTogglesTheAlarmClockAndSavesTheDemoSettingsOnLeaving()
        {
            // A fresh world directory is created first so the demo settings file can be written
            // into it before boot.
            string dir = GameHarness.NewWorld();
            // FromFile mode with ShowDemoSettingsMenu puts a DemoOptions entry on the setup page,
            // and ShouldSaveDemoSettings lets leaving the page write the file back.
            DemoSettings settings = new DemoSettings { Mode = DemoSettings.DemoModeEnum.FromFile, ShowDemoSettingsMenu = true, ShouldSaveDemoSettings = true };
            using (FileStream file = File.Create(Path.Combine(dir, "demoSettings.xml")))
            {
                // Written with XmlSerializer, the same XML form whose elements are searched for at
                // the end.
                new System.Xml.Serialization.XmlSerializer(typeof(DemoSettings)).Serialize(file, settings);
            }
            // The directory is passed to boot so this demoSettings.xml is the one the game uses.
            Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true), dir));
            MainMenu dossier = Room.MainMenu;
            DefuseBot bot = GameHarness.MainBot();
            Assert.True(GameHarness.RunMainBot(bot, bot.PickupHoldable(dossier.FloatingHoldable)));

            Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(GameHarness.Entry(dossier.SetupMenuPage, "DemoOptions"))));
            Assert.True(dossier.DemoMenuPage.gameObject.activeSelf);
            Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(GameHarness.Entry(dossier.DemoMenuPage, "DisableAlarmClock"))));
            // Selecting the entry sets DisableAlarmClockSound in the live settings immediately.
            Assert.True(DemoManager.Instance.Settings.DisableAlarmClockSound);
            Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(GameHarness.Entry(dossier.DemoMenuPage, "Back"))));

            Assert.True(dossier.SetupMenuPage.gameObject.activeSelf);
            // After Back the same file in the world directory holds the changed value.
            Assert.Contains("<DisableAlarmClockSound>true</DisableAlarmClockSound>", File.ReadAllText(Path.Combine(dir, "demoSettings.xml")));
        }

        [Fact]
        public void TheBriefcasesTimeStopsAtItsLimitAndTheRoundStartsWithIt()
        {
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
                GameHarness.MarkScenes("gameplayLoadingScene", "gameplayScene");
                FreeplayDevice device = Room.FreeplayDevice;
                DefuseBot bot = GameHarness.MainBot();
                Assert.True(GameHarness.RunMainBot(bot, bot.PickupHoldable(device.GetComponent<FloatingHoldable>())));

                // Twenty-four increments are pressed and the time must then sit exactly at
                // MAX_SECONDS_TO_SOLVE, shown as "10:00", so presses past the limit must not move
                // it further.
                for (int i = 0; i < 24; i++)
                {
                    Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(device.TimeIncrement.GetComponent<Selectable>())));
                }
                Assert.Equal(FreeplayDevice.MAX_SECONDS_TO_SOLVE, device.CurrentSettings.Time);
                Assert.Equal("10:00", device.TimeText.text);
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(device.StartButton.GetComponent<Selectable>())));

                // Once the loading scene is up, the mission to load must be the freeplay mission
                // and its freeplay time the capped value.
                Assert.True(Engine.RunUntil(() => GameHarness.SceneLoaded("gameplayLoadingScene"), 600));
                Assert.Equal(FreeplayMissionGenerator.FREEPLAY_MISSION_ID, GameplayState.MissionToLoad);
                Assert.Equal(FreeplayDevice.MAX_SECONDS_TO_SOLVE, GameplayState.FreeplaySettings.Time);
                Assert.Empty(log.Errors);
            }
        }
        [Fact]
        public void TheBriefcaseKeepsTimeAndModulesAboveTheirMinimaAndHidesModsOnlyWithoutModModules()
        {
            Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
            FreeplayDevice device = Room.FreeplayDevice;
            DefuseBot bot = GameHarness.MainBot();
            Assert.True(GameHarness.RunMainBot(bot, bot.PickupHoldable(device.GetComponent<FloatingHoldable>())));

            // Each of the twelve rounds lowers both the time and the module count; the expected
            // end values are the minima, so extra presses must leave both there.
            for (int i = 0; i < 12; i++)
            {
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(device.TimeDecrement.GetComponent<Selectable>())));
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(device.ModuleCountDecrement.GetComponent<Selectable>())));
            }

            Assert.Equal(FreeplayDevice.MIN_SECONDS_TO_SOLVE, device.CurrentSettings.Time);
            // The minimum time is shown as "0:30".
            Assert.Equal("0:30", device.TimeText.text);
            Assert.Equal(FreeplayDevice.MIN_MODULE_COUNT, device.CurrentSettings.ModuleCount);
            Assert.Equal(FreeplayDevice.MIN_MODULE_COUNT.ToString(), device.ModuleCountText.text);
            // With no mod modules, the ModsOnly switch is disabled and its label is not rendered.
            Assert.False(device.ModsOnly.GetComponent<Selectable>().enabled);
            Assert.False(device.ModsOnlyLabel.GetComponent<Renderer>().enabled);
        }

        [Fact]
        public void TheScreenStackLoadsNothingForNoneAndUsesEachLoadedScreenOnce()
        {
            GameHarness.NewWorld();
            GameHarness.MarkMainSceneWithLanguageScreens();
            Assert.True(GameHarness.BootToTitle());
            GameHarness.PressSelectOnTitle();
            // MenuManager only exists after Select is pressed on the title, so it is waited on for
            // up to 300 frames.
            Assert.True(Engine.RunUntil(() => MenuManager.Instance != null, 300));

            // Loading ScreenType.None returns null rather than a screen.
            Assert.Null(MenuManager.Instance.LoadScreen(MenuManager.ScreenType.None));
            MenuScreen loaded = MenuManager.Instance.LoadScreen(MenuManager.ScreenType.LanguageScreen);
            // Loading the same type twice before it is shown returns the same inactive instance,
            // so repeated loads do not create duplicates.
            Assert.Same(loaded, MenuManager.Instance.LoadScreen(MenuManager.ScreenType.LanguageScreen));
            Assert.False(loaded.gameObject.activeSelf);

            // CurrentState is a static field set before the transition, telling the screen it was
            // entered from the title menu.
            LanguageScreen.CurrentState = LanguageScreen.State.FromTitleMenu;
            MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.LanguageScreen, MenuManager.TransitionType.Swap);
            Assert.Same(loaded, GameHarness.WaitForScreen<LanguageScreen>());
            // Once shown, the screen is the one loaded above and sits under MenuManager; loading
            // the type again now yields a new instance, since a shown screen is not handed out
            // twice.
            Assert.Same(MenuManager.Instance.transform, loaded.transform.parent);
            Assert.NotSame(loaded, MenuManager.Instance.LoadScreen(MenuManager.ScreenType.LanguageScreen));
        }

        [Fact]
        public void ChangingTheLanguageByCodeSavesItWhileCyclingDoesNot()
        {
            GameHarness.NewWorld();
            Assert.True(GameHarness.BootToTitle());
            string file = Path.Combine(Application.persistentDataPath, "playerSettings.xml");
            int localized = 0;
            // Counts localize events to show that a language change notifies listeners.
            Localization.OnLocalizeEvent += () => localized++;

            // With en and fr as the available languages, NextLanguage moves from en to fr, and a
            // second call wraps back to en.
            Localization.NextLanguage();
            Engine.Run(1);
            Assert.Equal("fr", Localization.GetCurrentLanguageCode());
            Assert.True(localized > 0);
            // Cycling alone does not write the language to the settings file.
            Assert.DoesNotContain("<LanguageCode>fr</LanguageCode>", File.ReadAllText(file));
            Localization.NextLanguage();
            Assert.Equal("en", Localization.GetCurrentLanguageCode());

            // Changing by code, by contrast, stores the code in the player settings and writes it
            // to the file at once.
            Localization.ChangeLanguageByLanguageCode("fr");
            Assert.Equal("fr", Localization.GetCurrentLanguageCode());
            Assert.Equal("fr", PlayerSettingsManager.Instance.PlayerSettings.LanguageCode);
            Assert.Contains("<LanguageCode>fr</LanguageCode>", File.ReadAllText(file));
        }

        [Fact]
        public void AModTermIsNeverReplacedAnEmptyTermShowsTheEmptyTermAndAnUnknownLanguageCyclesFromTheEnds()
        {
            GameHarness.NewWorld();
            Assert.True(GameHarness.BootToTitle());
            TMPro.TextMeshPro text = GameHarness.Title.ManualVersion_RequiredText;

            // A second AddModTermData for the same key is ignored, so "First" stays.
            Localization.AddModTermData("MenuTests/modTerm", "First");
            Localization.AddModTermData("MenuTests/modTerm", "Second");
            Assert.Equal("First", Localization.GetLocalizedString("MenuTests/modTerm"));

            // An empty term is stored as General/EMPTY rather than as an empty key.
            Localization.SetTerm(string.Empty, text.gameObject);
            Assert.Equal("General/EMPTY", Localization.GetTerm(text.gameObject));

            // The language is forced to a code outside the list; NextLanguage then lands on the
            // first language, en, and PreviousLanguage on the last, fr.
            I2.Loc.LocalizationManager.SetLanguageAndCode("Unknown", "xx", false, false);
            Localization.NextLanguage();
            Assert.Equal("en", Localization.GetCurrentLanguageCode());
            I2.Loc.LocalizationManager.SetLanguageAndCode("Unknown", "xx", false, false);
            Localization.PreviousLanguage();
            Assert.Equal("fr", Localization.GetCurrentLanguageCode());
        }

        [Fact]
        public void ALanguagePackSwapsAManualPagesTextureAndTextsShowTheManualVersion()
        {
            // The pack's CSV adds a German column with a single Texture row for ManualPage01.
            Assert.True(GameHarness.BootWithLanguagePack(GameHarness.BootToSetupRoomWithManual, "de", "Key,Type,Desc,German [de]\nManualPage01,Texture,,ManualPage01\n", "ManualPage01"));
            InteractiveManual manual = GameHarness.OpenInGameManual(GameHarness.NewMenuBot()).InteractiveManual;
            // Before the switch, page 0 still uses its base texture.
            Assert.Equal("ManualPage01", manual.ManualPageMaterials[0].mainTexture.name);

            Localization.AddModTermData("MenuTests/manualVersion", "Manual {[MANUAL_VERSION]}");
            Localization.SetTerm("MenuTests/manualVersion", manual.GridView.PageNameLabel.gameObject);
            // The {[MANUAL_VERSION]} placeholder in a term is filled with the rule manager's
            // manual version.
            Assert.Equal("Manual " + Assets.Scripts.Rules.RuleManager.Instance.GetManualVersion(), manual.GridView.PageNameLabel.text);

            Localization.ChangeLanguageByLanguageCode("de");
            Engine.Run(1);
            // After switching to de and one frame, page 0 uses the pack's texture while page 1,
            // which has no row, keeps its base texture.
            Assert.Equal("ManualPage01_language/de", manual.ManualPageMaterials[0].mainTexture.name);
            Assert.Equal("ManualPage02", manual.ManualPageMaterials[1].mainTexture.name);
        }

        #region Rules

        [Fact]
        public void TheSoundPageKeepsTheVolumesWithin0And100()
        {
            Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
            MainMenu dossier = Room.MainMenu;
            // Volumes start near the ends, 95 and 5, so one step right on music and one step left
            // on effects must stop at 100 and 0 rather than pass them.
            PlayerSettingsManager.Instance.PlayerSettings.MusicVolume = 95;
            PlayerSettingsManager.Instance.PlayerSettings.SFXVolume = 5;
            DefuseBot bot = GameHarness.MainBot();
            Assert.True(GameHarness.OpenOptionsEntry(bot, dossier, "Sound"));

            Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(dossier.SoundMenuPage.MusicEntryRight)));
            Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(dossier.SoundMenuPage.SfxEntryLeft)));

            Assert.Equal(100, PlayerSettingsManager.Instance.PlayerSettings.MusicVolume);
            // The labels show the clamped values as percentages.
            Assert.Equal("100%", dossier.SoundMenuPage.MusicValue.text);
            Assert.Equal(0, PlayerSettingsManager.Instance.PlayerSettings.SFXVolume);
            Assert.Equal("0%", dossier.SoundMenuPage.SfxValue.text);
        }

        [Fact]
        public void TheGraphicsPageStopsItsSteppersAtBothEndsAndApplySetsTheScreen()
        {
            Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
            MainMenu dossier = Room.MainMenu;
            GraphicsMenuPage page = dossier.GraphicsMenuPage;
            DefuseBot bot = GameHarness.MainBot();
            Assert.True(GameHarness.OpenOptionsEntry(bot, dossier, "Graphics"));
            MenuEntryPlusMinus mode = GameHarness.Entry(page, "GraphicsMode").GetComponent<MenuEntryPlusMinus>();
            MenuEntryPlusMinus resolution = GameHarness.Entry(page, "Resolution").GetComponent<MenuEntryPlusMinus>();
            I2.Loc.LocalizationParamsManager size = resolution.Value.GetComponent<I2.Loc.LocalizationParamsManager>();

            try
            {
                // The screen starts full screen at the largest of its four sizes.
                for (int i = 0; i < 5; i++)
                {
                    // Five presses against four sizes means the last press hits the bottom and
                    // must leave 1280 selected.
                    Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(resolution.MinusEntry)));
                }
                // Two presses on the mode stepper reach windowed.
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(mode.MinusEntry)));
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(mode.MinusEntry)));
                Assert.Equal("1280", size.GetParameterValue("X"));
                Assert.Equal("Dossier/graphicsmode_windowed", Localization.GetTerm(mode.Value.gameObject));
                // Until Apply the screen keeps its 1920 width; choices only take effect when
                // applied.
                Assert.Equal(1920, Screen.width);
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(GameHarness.Entry(page, "Apply"))));
                Assert.Equal(1280, Screen.width);
                Assert.Equal(720, Screen.height);
                Assert.False(Screen.fullScreen);
                // In windowed mode the row is labelled as resolution; back in full screen the same
                // row is labelled render quality.
                Assert.Equal("Dossier/label_resolution", Localization.GetTerm(resolution.Label.gameObject));

                // Four presses up and two on the mode return to the largest size and full screen.
                for (int i = 0; i < 4; i++)
                {
                    Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(resolution.PlusEntry)));
                }
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(mode.PlusEntry)));
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(mode.PlusEntry)));
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(GameHarness.Entry(page, "Apply"))));
                Assert.Equal(1920, Screen.width);
                Assert.True(Screen.fullScreen);
                Assert.Equal("Dossier/label_renderQuality", Localization.GetTerm(resolution.Label.gameObject));
            }
            finally
            {
                // Restores a full-screen 1920x1080 screen even when an assertion fails, so later
                // tests start from the same screen.
                Screen.SetResolution(1920, 1080, true);
            }
        }

        [Fact]
        public void MoreLanguagesThanTheScreenHoldsAreCutWithAnError()
        {
            // The header adds fifteen languages, Language 0 to Language 14, with codes la through
            // lo and no rows.
            string header = "Key,Type,Desc";
            for (int i = 0; i < 15; i++)
            {
                header += ",Language " + i + " [l" + (char)('a' + i) + "]";
            }
            GameHarness.BootWithLanguagePack(GameHarness.BootToTitle, "many", header + "\n");
            GameHarness.MarkMainSceneWithLanguageScreens();
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                GameHarness.PressSelectOnTitle();
                Assert.True(Engine.RunUntil(() => MenuManager.Instance != null, 300));
                LanguageScreen.CurrentState = LanguageScreen.State.FromTitleMenu;
                MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.LanguageScreen, MenuManager.TransitionType.Swap);
                LanguageScreen screen = GameHarness.WaitForScreen<LanguageScreen>();

                // Seventeen choices: the fifteen added plus en and fr.
                Assert.Equal(17, Localization.GetAllLanguageChoices().Count);
                // Only MaxItems buttons are created, and a message naming that limit is logged.
                Assert.Equal(screen.MaxItems, screen.GetComponentsInChildren<LanguageSelectButton>().Length);
                Assert.Contains("Trying to list more than " + screen.MaxItems + " languages! (there's not enough room for this many", log.Messages);
            }
        }

        [Theory]
        [InlineData(false, ComponentTypeEnum.Wires, "ModuleName/Wires")]
        [InlineData(true, ComponentTypeEnum.NeedyMod, "NeedyMod")]
        public void AStrikeOutNamesTheLastStrikesModuleAndAModuleWithoutATermByItsType(bool freeplay, ComponentTypeEnum module, string cause)
        {
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                PostGameState postGame = ShowStrikeOut(freeplay, module);
                BombBinder binder = postGame.Room.BombBinder;
                // Freeplay and mission rounds use different result pages, each with its own
                // CauseOfExplosion text.
                ResultPage page = freeplay ? (ResultPage)binder.ResultFreeplayExplodedPage : binder.ResultExplodedPage;
                GameObject causeText = freeplay ? binder.ResultFreeplayExplodedPage.CauseOfExplosion.gameObject : binder.ResultExplodedPage.CauseOfExplosion.gameObject;
                Assert.True(page.gameObject.activeSelf);

                // Wires has a module name term, giving ModuleName/Wires; NeedyMod has none, so the
                // term falls back to the type name and the freeplay page logs an error.
                Assert.Equal(cause, Localization.GetTerm(causeText));
                if (freeplay)
                {
                    Assert.Equal(new[] { "ResultFreeplayExplodedPage: Trying to write cause of explosion for NeedyMod but there is no value for this key in the ModuleNameMapping." }, log.Errors);
                }
                else
                {
                    Assert.Empty(log.Errors);
                    I2.Loc.LocalizationParamsManager strikes = binder.ResultExplodedPage.NumStrikes.GetComponent<I2.Loc.LocalizationParamsManager>();
                    // For a mission round the STRIKE_COUNT parameter equals the mission's
                    // NumStrikes, the number ShowStrikeOut records.
                    Assert.Equal(MissionManager.Instance.GetMission("firsttime").GeneratorSetting.NumStrikes.ToString(), strikes.GetParameterValue("STRIKE_COUNT"));
                }
            }
        }

        /// <summary>The result of a round whose every strike came from the given module, as GameHarness.ShowResultAfterRound shows it.</summary>
        private static PostGameState ShowStrikeOut(bool freeplay, ComponentTypeEnum module)
        {
            Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
            // A post-game state is built from its asset, placed under the scene manager, and setup
            // is exited, so results can be shown without playing a round.
            PostGameState postGame = Object.Instantiate(Engine.BuildAsset(Player.Scenes.BuildMainPostGameState)).GetComponent<PostGameState>();
            postGame.transform.parent = SceneManager.Instance.transform;
            SceneManager.Instance.SetupState.ExitState();
            // Freeplay uses 125 seconds and 4 modules; a mission round passes no freeplay
            // settings.
            FreeplaySettings settings = freeplay ? new FreeplaySettings { Time = 125f, ModuleCount = 4 } : null;
            Mission mission = freeplay ? FreeplayMissionGenerator.Generate(settings) : MissionManager.Instance.GetMission("firsttime");
            RecordManager.Instance.StartNewRound(mission, null, settings);
            // Exactly NumStrikes strikes are recorded, all from the same module, so that module is
            // also the last strike's.
            for (int i = 0; i < mission.GeneratorSetting.NumStrikes; i++)
            {
                RecordManager.Instance.RecordStrike(new StrikeSource { ComponentType = module });
            }
            RecordManager.Instance.SetResult(GameResultEnum.ExplodedDueToStrikes, 30f, 30f);
            // CurrentState is set through reflection, putting the manager in PostGame before the
            // state is entered.
            typeof(SceneManager).GetProperty("CurrentState").SetValue(SceneManager.Instance, SceneManager.State.PostGame);
            postGame.EnterState(false);
            return postGame;
        }

        [Fact]
        public void OnlyTheFirstDismissalOfAResultPageActs()
        {
            // Info level so the informational dismissal messages are captured too.
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog(log4net.Core.Level.Info))
            {
                PostGameState postGame = GameHarness.ShowResultAfterRound("firsttime", null, GameResultEnum.ExplodedDueToTime);
                ResultExplodedPage page = postGame.Room.BombBinder.ResultExplodedPage;
                // Buttons are only pressed once the page allows interaction, within 600 frames.
                Assert.True(Engine.RunUntil(() => page.IsInteractionAllowed, 600));
                DefuseBot bot = GameHarness.MainBot();

                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(page.ContinueButton)));
                // Retry is pressed right after Continue; the log must hold a single dismissal and
                // no retry message, and the manager ends in Setup as after Continue.
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(page.RetryButton)));

                Assert.Single(log.Messages, m => m.StartsWith("Result page dismissed"));
                Assert.DoesNotContain("Results screen bomb binder dismissed (retry). Retrying same mission...", log.Messages);
                Assert.True(Engine.RunUntil(() => SceneManager.Instance.CurrentState == SceneManager.State.Setup, 1200));
            }
        }

        [Theory]
        [InlineData("nosuchmission", "Mission is null, cannot start!")]
        [InlineData("firsttime", "Tried to launch a non-tutorial from the tutorial page. Use the mission detail page instead.")]
        public void TheTutorialPageStartsNothingWithoutATutorial(string missionID, string warning)
        {
            Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
            BombBinder binder = Room.BombBinder;
            DefuseBot bot = GameHarness.MainBot();
            Assert.True(GameHarness.RunMainBot(bot, bot.PickupHoldable(binder.GetComponent<FloatingHoldable>())));
            // Warn level captures the warning from the start attempt.
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog(log4net.Core.Level.Warn))
            {
                // With an ID that is no tutorial, unknown or a normal mission, the detail page
                // shows the not-found title.
                binder.ShowTutorialDetail(missionID, KTInputManager.Instance.SelectableManager.GetCurrentSelectable().Parent);
                Assert.Equal("BombBinder/error_tutorialNotFound", binder.TutorialDetailPage.TextTitle.Term);

                // Start can still be pressed; after 60 frames the matching warning is logged and
                // the game stays in Setup.
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(binder.TutorialDetailPage.StartButton)));
                Engine.Run(60);

                Assert.Contains(warning, log.Messages);
                Assert.Equal(SceneManager.State.Setup, SceneManager.Instance.CurrentState);
            }
        }

        [Fact]
        public void TheDossiersCoverOpensWhenPickedUpAndClosesWhenLetGo()
        {
            Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
            MainMenu dossier = Room.MainMenu;
            GameHarness.MenuBot bot = GameHarness.NewMenuBot();
            // The cover is compared with the closed and open Euler rotations within half a degree,
            // since it animates toward them.
            Assert.True(Quaternion.Angle(Quaternion.Euler(dossier.ClosedRotation), dossier.Cover.transform.localRotation) < 0.5f);

            Assert.True(GameHarness.RunMainBot(bot, bot.PickupHoldable(dossier.FloatingHoldable)));
            Assert.True(Engine.RunUntil(() => Quaternion.Angle(Quaternion.Euler(dossier.OpenRotation), dossier.Cover.transform.localRotation) < 0.5f, 120));

            // Back puts the dossier down, and the cover must return to closed within 120 frames.
            Assert.True(GameHarness.RunMainBot(bot, bot.Back()));
            Assert.True(Engine.RunUntil(() => Quaternion.Angle(Quaternion.Euler(dossier.ClosedRotation), dossier.Cover.transform.localRotation) < 0.5f, 120));
        }

        #endregion
    }
}
