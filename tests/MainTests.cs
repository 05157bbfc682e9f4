// The main scene (stage changes, setup room, binder, freeplay briefcase, dossier, result pages).
using System.IO;
using Assets.Scripts.AutomatedTesting;
using Assets.Scripts.DossierMenu;
using Assets.Scripts.Missions;
using Assets.Scripts.Progression;
using Assets.Scripts.Records;
using Assets.Scripts.Settings;
using EngineStandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Most tests wrap their work in a MainErrorLog and end by asserting it empty, so any error
    /// logged while the test runs fails it. RecordUnlockStepsDone(true) gives a setup room with the
    /// freeplay briefcase shown, and false gives one with it put away, as the tests below check.
    /// </summary>
    public class MainTests
    {
        [Fact]
        public void AReturningPlayerEntersTheSetupRoomWithTheBinderSelected()
        {
            // The using block ends the error log when the test finishes; errors logged inside the
            // block are collected and checked at its end.
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                // Passing the steps as a callback lets BootToMainScene run them as part of its
                // boot.
                Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));

                Assert.Equal(SceneManager.State.Setup, SceneManager.Instance.CurrentState);
                SetupRoom room = SceneManager.Instance.SetupState.Room.GetComponent<SetupRoom>();
                Assert.True(room.gameObject.activeInHierarchy);
                // Only one stage room is active: the setup room is in the hierarchy and the unlock
                // room is switched off.
                Assert.False(SceneManager.Instance.UnlockState.Room.activeSelf);
                Assert.Same(room, SceneManager.Instance.CurrentRoom);
                // The binder is the default selection on entry.
                Assert.Same(room.BombBinder.Selectable, KTInputManager.Instance.SelectableManager.GetCurrentSelectable());
                Assert.True(room.FreeplayDevice.gameObject.activeSelf);
                // The progression file already names "firsttime" on entry, so progression is saved
                // by the time the setup room is reached.
                Assert.Contains("firsttime", File.ReadAllText(Path.Combine(Application.persistentDataPath, "progression.xml")));
                Assert.Empty(log.Errors);
            }
        }

        [Fact]
        public void AGameOverviewStartedFromTheBinderReturnsToTheSetupRoom()
        {
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(false)));
                DefuseBot bot = GameHarness.MainBot();

                // The game overview is started like any mission, through its ID constant, and
                // leads to the Unlock stage rather than to a round.
                Assert.True(GameHarness.RunMainBot(bot, bot.StartMission(new TestMissionData { MissionID = MissionManager.GAME_OVERVIEW_MISSION_ID })));
                Assert.True(GameHarness.RunMainBot(bot, bot.WaitForState(SceneManager.State.Unlock)));
                Assert.Equal(UnlockState.DisplayType.GameOverview, SceneManager.Instance.UnlockState.CurrentDisplayType);
                // Only after the overview is handled does the scene change back to Setup, with the
                // unlock room off again.
                Assert.True(GameHarness.RunMainBot(bot, bot.HandleGameOverview()));

                Assert.True(GameHarness.RunMainBot(bot, bot.WaitForState(SceneManager.State.Setup)));
                Assert.True(SceneManager.Instance.SetupState.Room.activeSelf);
                Assert.False(SceneManager.Instance.UnlockState.Room.activeSelf);
                Assert.Empty(log.Errors);
            }
        }

        [Fact]
        public void AMissionChosenInTheBinderStartsTheRound()
        {
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(false)));
                // The gameplay scenes are marked before the mission starts, so SceneLoaded can
                // report the loading scene.
                GameHarness.MarkScenes("gameplayLoadingScene", "gameplayScene");
                DefuseBot bot = GameHarness.MainBot();

                // OverrideBombSeed with RequestedBombSeed 7 must reach GameplayState as seed 7. A
                // mission that is not freeplay leaves FreeplaySettings null.
                Assert.True(GameHarness.RunMainBot(bot, bot.StartMission(new TestMissionData { MissionID = "firsttime", OverrideBombSeed = true, RequestedBombSeed = 7 })));
                Assert.True(Engine.RunUntil(() => GameHarness.SceneLoaded("gameplayLoadingScene"), 600));

                Assert.Equal("firsttime", GameplayState.MissionToLoad);
                Assert.Equal(7, GameplayState.BombSeedToUse);
                Assert.Null(GameplayState.FreeplaySettings);
                Assert.Empty(log.Errors);
            }
        }
    
        [Fact]
        public void TheFreeplayBriefcaseStartsARoundWithItsSettings()
        {
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
                GameHarness.MarkScenes("gameplayLoadingScene", "gameplayScene");
                DefuseBot bot = GameHarness.MainBot();
                // Time 420, 5 modules, needy and hardcore; each value must arrive unchanged in
                // GameplayState.FreeplaySettings.
                FreeplaySettings wanted = new FreeplaySettings { Time = 420f, ModuleCount = 5, HasNeedy = true, IsHardCore = true };

                Assert.True(GameHarness.RunMainBot(bot, bot.StartMission(new TestMissionData { MissionID = FreeplayMissionGenerator.FREEPLAY_MISSION_ID, FreeplaySettings = wanted })));
                Assert.True(Engine.RunUntil(() => GameHarness.SceneLoaded("gameplayLoadingScene"), 600));

                Assert.Equal(FreeplayMissionGenerator.FREEPLAY_MISSION_ID, GameplayState.MissionToLoad);
                Assert.Equal(420f, GameplayState.FreeplaySettings.Time);
                Assert.Equal(5, GameplayState.FreeplaySettings.ModuleCount);
                Assert.True(GameplayState.FreeplaySettings.HasNeedy);
                Assert.True(GameplayState.FreeplaySettings.IsHardCore);
                // Starting freeplay also counts as having started a game, and it stores the
                // settings as the last freeplay settings, here checked through ModuleCount 5.
                Assert.True(ProgressionManager.Instance.HasStartedAGame());
                Assert.Equal(5, ProgressionManager.Instance.GetLastFreeplaySettings().ModuleCount);
                Assert.Empty(log.Errors);
            }
        }

        [Fact]
        public void WithoutTheFirstMissionBeatenTheFreeplayBriefcaseIsPutAway()
        {
            // With the first mission not beaten, neither the briefcase nor the mod manager
            // holdable is active, but the binder still is.
            Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(false)));

            SetupRoom room = SceneManager.Instance.SetupState.Room.GetComponent<SetupRoom>();
            Assert.False(room.FreeplayDevice.gameObject.activeSelf);
            Assert.False(room.ModManagerHoldable.gameObject.activeSelf);
            Assert.True(room.BombBinder.gameObject.activeInHierarchy);
            Selectable[] grid = room.GetComponent<Selectable>().Children;
            // The room's selectable grid is expected to have exactly 20 children. Its default
            // index must point at the binder, and the hidden briefcase must not appear among them.
            Assert.Equal(20, grid.Length);
            Assert.Same(room.BombBinder.Selectable, grid[room.GetComponent<Selectable>().DefaultSelectableIndex]);
            Assert.DoesNotContain(room.FreeplayDevice.GetComponent<Selectable>(), grid);
        }

        [Fact]
        public void TheBinderListsTheSectionsWithTheLaterOnesLocked()
        {
            Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(false)));
            MissionTableOfContentsPageManager contents = Object.FindObjectOfType<BombBinder>().MissionTableOfContentsPageManager;

            int tocIndex;
            int pageIndex;
            MissionTableOfContentsMissionEntry first;
            MissionTableOfContentsMissionEntry later;
            Assert.True(contents.FindMissionInBinder("firsttime", out tocIndex, out pageIndex, out first));
            // Both lookups write into the same out variables, so pageIndex here belongs to
            // "onestepup", the mission expected past the first page.
            Assert.True(contents.FindMissionInBinder("onestepup", out tocIndex, out pageIndex, out later));
            Assert.True(contents.GetMissionEntry("firsttime").IsUnlocked);
            Assert.False(contents.GetMissionEntry("firsttime").LockedIcon.activeSelf);
            Assert.False(later.IsUnlocked);
            Assert.True(later.LockedIcon.activeSelf);
            Assert.True(pageIndex > 0);
            // An unknown mission ID returns false.
            Assert.False(contents.FindMissionInBinder("nosuchmission", out tocIndex, out pageIndex, out first));
            // The lookups do not turn the page: the binder stays on page 0 with its table of
            // contents showing.
            Assert.Equal(0, contents.GetCurrentPage());
            Assert.True(contents.CurrentToCPage.gameObject.activeSelf);
        }

        [Fact]
        public void TheBindersMissionEntryAndDetailPageReadTheMission()
        {
            Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
            BombBinder binder = Object.FindObjectOfType<BombBinder>();
            DefuseBot bot = GameHarness.MainBot();

            Assert.True(GameHarness.RunMainBot(bot, bot.GoToMissionDetailPage(new TestMissionData { MissionID = "firsttime" }, false)));

            MissionTableOfContentsMissionEntry entry = binder.MissionTableOfContentsPageManager.GetMissionEntry("firsttime");
            // The entry title, subsection number and detail page fields are all filled from the
            // "firsttime" mission's data once its detail page has been opened.
            Assert.Equal("The First Bomb", entry.EntryText.GetComponent<TMPro.TMP_Text>().text);
            Assert.Equal("1.3", entry.SubsectionText.text);
            Assert.Equal("The First Bomb", binder.MissionDetailPage.TextTitle.GetComponent<TMPro.TMP_Text>().text);
            Assert.Equal("A gentle first bomb with three modules.", binder.MissionDetailPage.TextDescription.text);
            Assert.Equal("3 Modules", binder.MissionDetailPage.TextModuleCount.text);
            Assert.Equal("3 Strikes", binder.MissionDetailPage.TextStrikes.text);
        }

        [Fact]
        public void ALockedMissionCannotBeOpenedFromTheBinder()
        {
            Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(false)));
            BombBinder binder = Object.FindObjectOfType<BombBinder>();
            DefuseBot bot = GameHarness.MainBot();

            // Navigating to the locked "onestepup" leaves the binder on a later contents page.
            // Selecting its entry must not open the detail page or leave the Setup stage.
            Assert.True(GameHarness.RunMainBot(bot, bot.GoToMissionDetailPage(new TestMissionData { MissionID = "onestepup" }, true)));
            Assert.True(binder.MissionTableOfContentsPageManager.GetCurrentPage() > 0);
            Selectable entry = binder.MissionTableOfContentsPageManager.GetMissionEntry("onestepup").Selectable;
            Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(entry)));

            Assert.False(binder.MissionDetailPage.gameObject.activeSelf);
            Assert.Equal(SceneManager.State.Setup, SceneManager.Instance.CurrentState);
        }
    
        [Fact]
        public void TheDossiersSoundPageSavesTheMusicVolumeOnLeaving()
        {
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
                MainMenu dossier = SceneManager.Instance.SetupState.Room.GetComponent<SetupRoom>().MainMenu;
                // The music volume is read before any press, so the expected values follow from
                // it: each left press lowers a volume by 10.
                int volume = PlayerSettingsManager.Instance.PlayerSettings.MusicVolume;
                DefuseBot bot = GameHarness.MainBot();

                Assert.True(GameHarness.RunMainBot(bot, bot.PickupHoldable(dossier.FloatingHoldable)));
                Assert.True(dossier.SetupMenuPage.gameObject.activeSelf);
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(GameHarness.Entry(dossier.SetupMenuPage, "Options"))));
                Assert.True(dossier.OptionsMenuPage.gameObject.activeSelf);
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(GameHarness.Entry(dossier.OptionsMenuPage, "Sound"))));
                Assert.True(dossier.SoundMenuPage.gameObject.activeSelf);
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(dossier.SoundMenuPage.MusicEntryLeft)));
                // The music volume is only changed in the settings object at this point; the file
                // is checked after leaving the page.
                Assert.Equal(volume - 10, PlayerSettingsManager.Instance.PlayerSettings.MusicVolume);
                int sfx = PlayerSettingsManager.Instance.PlayerSettings.SFXVolume;
                // The sound-effect volume is read just before its own press. For example, 80
                // becomes 70, and the master level is then expected to be 70 / 100 = 0.70,
                // compared to 3 decimals.
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(dossier.SoundMenuPage.SfxEntryLeft)));
                // The sound effects' volume is applied at once.
                Assert.Equal((sfx - 10) / 100f, DarkTonic.MasterAudio.MasterAudio.MasterVolumeLevel, 3);
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(GameHarness.Entry(dossier.SoundMenuPage, "Back"))));

                // Back leads to the options page, and that is the step after which the file must
                // hold the new music volume.
                Assert.True(dossier.OptionsMenuPage.gameObject.activeSelf);
                string saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "playerSettings.xml"));
                Assert.Contains("<MusicVolume>" + (volume - 10) + "</MusicVolume>", saved);
                Assert.Empty(log.Errors);
            }
        }
    
        [Fact]
        public void TheDefusedResultPageContinuesBackToTheSetupRoom()
        {
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                // ShowResultAfterRound plays out the round with the given mission, settings and
                // result, and returns the post-game stage whose room holds the binder.
                PostGameState postGame = GameHarness.ShowResultAfterRound("firsttime", null, GameResultEnum.Defused);
                BombBinder binder = postGame.Room.BombBinder;

                Assert.True(binder.ResultDefusedPage.gameObject.activeSelf);
                // The binder is the held object while the result page shows.
                Assert.Same(binder.gameObject, KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable().gameObject);
                // Interaction waits until the page allows it and its stamp is shown; until then
                // the continue press would not be taken.
                Assert.True(Engine.RunUntil(() => binder.ResultDefusedPage.IsInteractionAllowed && binder.ResultDefusedPage.Stamp.activeSelf, 600));
                float limit = MissionManager.Instance.GetMission("firsttime").GeneratorSetting.TimeLimit;
                // The initial time is written as whole minutes, a colon and two-digit seconds. For
                // example, a 300-second limit gives 300 / 60 = 5 and 300 % 60 = 0, so "5:00".
                Assert.Equal((int)limit / 60 + ":" + ((int)limit % 60).ToString("00"), binder.ResultDefusedPage.InitialTime.text);
                Assert.Same(binder.ResultDefusedPage.ContinueButton, KTInputManager.Instance.SelectableManager.GetCurrentSelectable());

                DefuseBot bot = GameHarness.MainBot();
                // Continuing from the result page takes longer than a menu step, hence the budget
                // of 1200; beating the mission is only checked after the return.
                Assert.True(GameHarness.RunMainBot(bot, bot.GoToSetupRoom(), 1200));
                Assert.Equal(SceneManager.State.Setup, SceneManager.Instance.CurrentState);
                Assert.True(ProgressionManager.Instance.HasBeatenMission("firsttime"));
                Assert.Empty(log.Errors);
            }
        }

        [Fact]
        public void TheFreeplayExplodedResultPageRetriesTheSameRound()
        {
            // A 125-second freeplay shows as "2:05": 125 / 60 = 2 and 125 % 60 = 5, padded to
            // "05".
            FreeplaySettings settings = new FreeplaySettings { Time = 125f, ModuleCount = 4, HasNeedy = false, IsHardCore = false };
            PostGameState postGame = GameHarness.ShowResultAfterRound(FreeplayMissionGenerator.FREEPLAY_MISSION_ID, settings, GameResultEnum.ExplodedDueToTime);
            ResultFreeplayExplodedPage page = postGame.Room.BombBinder.ResultFreeplayExplodedPage;
            // Only gameplayScene is marked, after the result page is up, because the retry is
            // expected to load it directly.
            GameHarness.MarkScenes("gameplayScene");

            Assert.True(page.gameObject.activeSelf);
            Assert.Equal("2:05", page.FreeplayTime.text);
            Assert.True(Engine.RunUntil(() => page.IsInteractionAllowed, 600));
            DefuseBot bot = GameHarness.MainBot();
            Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(page.RetryButton)));
            // Retry comes first and continue second; together they must load the gameplay scene
            // again and leave no setup room clone behind.
            Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(page.ContinueButton)));

            Assert.True(Engine.RunUntil(() => GameHarness.SceneLoaded("gameplayScene"), 600));
            Assert.Null(GameObject.Find("SetupRoom(Clone)"));
        }
    
        [Fact]
        public void ARoundStartedFromTheBinderEndsOnTheResultPageAndContinuesToTheSetupRoom()
        {
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(false)));
                DefuseBot bot = GameHarness.MainBot();

                Assert.True(GameHarness.RunMainBot(bot, bot.StartMission(new TestMissionData { MissionID = "firsttime" })));
                // A whole round needs larger budgets: 3000 to reach Gameplay and 20000 to solve
                // the bomb.
                Assert.True(GameHarness.RunMainBot(bot, bot.WaitForState(SceneManager.State.Gameplay), 3000));
                Assert.True(GameHarness.RunMainBot(bot, bot.SolveBomb(), 20000));
                Assert.True(Engine.RunUntil(() => SceneManager.Instance.CurrentState == SceneManager.State.PostGame, 1200));
                Assert.True(SceneManager.Instance.PostGameState.Room.BombBinder.ResultDefusedPage.gameObject.activeSelf);
                Assert.True(ProgressionManager.Instance.HasBeatenMission("firsttime"));

                Assert.True(GameHarness.RunMainBot(bot, bot.GoToSetupRoom(), 3000));
                Assert.Equal(SceneManager.State.Setup, SceneManager.Instance.CurrentState);
                // With the mission beaten in this session, the briefcase is already active on
                // return, without a new boot.
                Assert.True(SceneManager.Instance.SetupState.Room.GetComponent<SetupRoom>().FreeplayDevice.gameObject.activeSelf);
                Assert.Empty(log.Errors);
            }
        }
    
        [Fact]
        public void TheAccessibilityPageVetoesDifferentModulesAndSavesThemOnLeaving()
        {
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
                MainMenu dossier = SceneManager.Instance.SetupState.Room.GetComponent<SetupRoom>().MainMenu;
                AccessibilityMenuPage page = dossier.AccessibilityMenuPage;
                // The slots are read through this array after the presses, so the test expects the
                // page to change this same array.
                ComponentTypeEnum[] veto = PlayerSettingsManager.Instance.PlayerSettings.AccessibilitySettings.AccessibilityVeto;
                DefuseBot bot = GameHarness.MainBot();

                Assert.True(GameHarness.OpenOptionsEntry(bot, dossier, "Accessibility"));
                Assert.True(page.gameObject.activeSelf);
                // One plus press on each of the first two slots must fill them with module types
                // that differ from each other.
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(page.Vetos[0].PlusEntry)));
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(page.Vetos[1].PlusEntry)));
                Assert.NotEqual(ComponentTypeEnum.Empty, veto[0]);
                Assert.NotEqual(ComponentTypeEnum.Empty, veto[1]);
                Assert.NotEqual(veto[0], veto[1]);

                // No wrap-around: below None the slot stays at None.
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(page.Vetos[2].MinusEntry)));
                Assert.Equal(ComponentTypeEnum.Empty, veto[2]);

                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(GameHarness.Entry(page, "Back"))));
                Assert.True(dossier.OptionsMenuPage.gameObject.activeSelf);
                string saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "playerSettings.xml"));
                // The saved file is expected to hold the slot values as their enum names.
                Assert.Contains(veto[0].ToString(), saved);
                Assert.Contains(veto[1].ToString(), saved);
                Assert.Empty(log.Errors);
            }
        }

        [Fact]
        public void ResettingTheRoomPutsAMovedPropBack()
        {
            Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
            SetupRoom room = SceneManager.Instance.SetupState.Room.GetComponent<SetupRoom>();
            Vector3 origin = room.FreeplayDevice.transform.position;
            bool reset = false;
            // The handler is attached before the reset, and the flag is checked straight after
            // ResetRoom with no engine run between, so the event fires during the call.
            room.OnRoomReset += () => reset = true;

            // The briefcase is moved by 3 and 1 units, away from where it started.
            room.FreeplayDevice.transform.position = origin + new Vector3(3f, 1f, 0f);
            SceneManager.Instance.ResetRoom();

            Assert.True(reset);
            Assert.Equal(origin, room.FreeplayDevice.transform.position);
        }

        [Fact]
        public void ExitIsIgnoredWhileAStageChangeRuns()
        {
            Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
            GameHarness.MarkScenes("gameplayLoadingScene", "gameplayScene");
            // StartMission asks for seed 3, and the stage is Transitioning as soon as the call
            // returns.
            SceneManager.Instance.StartMission("firsttime", 3);
            Assert.Equal(SceneManager.State.Transitioning, SceneManager.Instance.CurrentState);

            // Exit is called mid-change. The test then expects no quit request and an unchanged
            // load: the loading scene still arrives and seed 3 survives.
            SceneManager.Instance.Exit();

            Assert.True(Engine.RunUntil(() => GameHarness.SceneLoaded("gameplayLoadingScene"), 600));
            Assert.False(Engine.QuitRequested);
            Assert.Equal(3, GameplayState.BombSeedToUse);
        }
    
        [Fact]
        public void AFreshSaveGoesThroughTheUnlockStepsToTheSetupRoom()
        {
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                // With no callback the save is fresh, so the boot lands in the Unlock stage
                // instead of Setup.
                Assert.True(GameHarness.BootToMainScene());
                DefuseBot bot = GameHarness.MainBot();

                Assert.Equal(SceneManager.State.Unlock, SceneManager.Instance.CurrentState);
                // Each unlock step is checked through its own progression flag before the next
                // one. The overview counts as beaten, while the bomb class is still locked until
                // the verification screen.
                Assert.True(GameHarness.RunMainBot(bot, bot.HandleGameOverview()));
                Assert.True(ProgressionManager.Instance.HasWatchedGameOverview());
                Assert.True(ProgressionManager.Instance.HasBeatenMission(MissionManager.GAME_OVERVIEW_MISSION_ID));
                Assert.False(ProgressionManager.Instance.HasUnlockedCurrentBombClass());

                Assert.True(GameHarness.RunMainBot(bot, bot.HandleVerificationScreen()));
                Assert.True(ProgressionManager.Instance.HasUnlockedCurrentBombClass());
                Assert.False(ProgressionManager.Instance.HasCompletedControlsTutorial());

                // The practice: select the first device, cut the third wire, pick up the second, press its button,
                // turn it, put everything down, then the completion screen.
                Assert.True(GameHarness.RunMainBot(bot, bot.HandleGamepadTutorial(), 6000));
                // Finishing the tutorial returns to the Setup stage on its own, with the unlock
                // room switched off.
                Assert.True(GameHarness.RunMainBot(bot, bot.WaitForState(SceneManager.State.Setup)));

                Assert.Equal(SceneManager.State.Setup, SceneManager.Instance.CurrentState);
                Assert.True(ProgressionManager.Instance.HasCompletedControlsTutorial());
                Assert.True(ProgressionManager.Instance.HasBeatenMission(MissionManager.CONTROLS_TUTORIAL_MISSION_ID));
                Assert.False(SceneManager.Instance.UnlockState.Room.activeSelf);
                Assert.Empty(log.Errors);
            }
        }
    
        [Fact]
        public void ALanguageChosenFromTheDossierIsConfirmedAndTheTitleShownAgain()
        {
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
                MainMenu dossier = SceneManager.Instance.SetupState.Room.GetComponent<SetupRoom>().MainMenu;
                DefuseBot bot = GameHarness.MainBot();

                Assert.True(GameHarness.RunMainBot(bot, bot.PickupHoldable(dossier.FloatingHoldable)));
                // The language entry is looked up by its label; it must exist before it can be
                // selected.
                Selectable language = GameHarness.Entry(dossier.SetupMenuPage, "Language");
                Assert.NotNull(language);
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(language)));
                Assert.True(GameHarness.RunMainBot(bot, bot.WaitForScreen<LanguageScreen>()));
                // The language list opens inside the Unlock stage's language display and not as a
                // separate scene.
                Assert.Equal(UnlockState.DisplayType.LanguageSelect, SceneManager.Instance.UnlockState.CurrentDisplayType);

                LanguageScreen screen = (LanguageScreen)MenuManager.Instance.CurrentScreen;
                LanguageSelectButton[] buttons = screen.GetComponentsInChildren<LanguageSelectButton>();
                // There is one button per language choice, in the same order, so the last button
                // must store the last choice's code.
                Assert.Equal(Localization.GetAllLanguageChoices().Count, buttons.Length);
                LanguageSelectButton last = buttons[buttons.Length - 1];
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(last.GetComponent<Selectable>())));
                Assert.True(GameHarness.RunMainBot(bot, bot.WaitForScreen<LanguageConfirmScreen>()));
                Assert.Equal(Localization.GetAllLanguageChoices()[buttons.Length - 1].Code, LanguageConfirmScreen.NextLanguageCode);

                LanguageConfirmScreen confirm = (LanguageConfirmScreen)MenuManager.Instance.CurrentScreen;
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(confirm.ContinueButton)));
                // Continuing on the confirmation brings the title back, and the chosen code is
                // then the current language.
                Assert.True(Engine.RunUntil(() => GameHarness.Title != null, 600));
                Assert.Equal(LanguageConfirmScreen.NextLanguageCode, Localization.GetCurrentLanguageCode());
                Assert.Empty(log.Errors);
            }
        }
    
        [Fact]
        public void TheGraphicsPageAppliesAndSavesTheAntiAliasing()
        {
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
                MainMenu dossier = SceneManager.Instance.SetupState.Room.GetComponent<SetupRoom>().MainMenu;
                GraphicsMenuPage page = dossier.GraphicsMenuPage;
                int before = PlayerSettingsManager.Instance.PlayerSettings.AntiAliasing;
                DefuseBot bot = GameHarness.MainBot();

                Assert.True(GameHarness.OpenOptionsEntry(bot, dossier, "Graphics"));
                Assert.True(page.gameObject.activeSelf);
                MenuEntryPlusMinus antiAliasing = GameHarness.Entry(page, "Anti-Aliasing").GetComponent<MenuEntryPlusMinus>();
                // At 8 or more the minus entry is pressed and below 8 the plus entry, so either
                // way the press is expected to change the value.
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(before >= 8 ? antiAliasing.MinusEntry : antiAliasing.PlusEntry)));
                // Apply is what moves the change into the player settings; the value is read only
                // after it.
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(GameHarness.Entry(page, "Apply"))));
                int applied = PlayerSettingsManager.Instance.PlayerSettings.AntiAliasing;
                Assert.NotEqual(before, applied);
                // The file is checked after Back, which must save the applied value.
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(GameHarness.Entry(page, "Back"))));

                Assert.True(dossier.OptionsMenuPage.gameObject.activeSelf);
                string saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "playerSettings.xml"));
                Assert.Contains("<AntiAliasing>" + applied + "</AntiAliasing>", saved);
                Assert.Empty(log.Errors);
            }
        }
    }
}
