// The gameplay round, the bomb generator and the modules with their solvers.
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.AutomatedTesting.Solvers;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Stats;
using EngineStandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Plays rounds end to end through GameHarness: each test starts a round from a mission ID or
    /// from a seed, time, strike limit and module list, then advances game time or runs a DefuseBot
    /// coroutine, and checks the bomb, its timer, the game record and the stats. Waits go through
    /// Engine.RunUntil or the harness's bot runners with a step limit, and each is wrapped in
    /// Assert.True so a round that stalls fails at the wait itself. Fixed seeds keep every bomb the
    /// same from run to run, which the seed test below relies on.
    /// </summary>
    public class GameplayTests
    {
        [Fact]
        public void AMissionStartsARoundWithItsBomb()
        {
            // The firsttime mission with seed 1234: the bomb must carry that seed, and the round
            // runs from the mission's 300 s with three solvable modules.
            GameplayState state = GameHarness.StartRound("firsttime", 1234);

            Assert.True(state.RoundStarted);
            Bomb bomb = state.Bomb;
            Assert.Equal(1234, bomb.Seed);
            Assert.Equal(300f, state.GetTotalRoundTime());
            Assert.True(bomb.GetTimer().IsUpdating);
            Assert.Equal(3, bomb.GetSolvableComponentCount());
            // Every solvable module, not just the count, must be active once the round has
            // started.
            Assert.True(bomb.BombComponents.Where(c => c.IsSolvable).All(c => c.IsActive));
            // Sums the answers to the battery, indicator and port queries, so the bomb passes with
            // any mix of those widgets as long as it has at least one.
            Assert.True(bomb.WidgetManager.GetWidgetQueryResponses(KMBombInfo.QUERYKEY_GET_BATTERIES, null).Count + bomb.WidgetManager.GetWidgetQueryResponses(KMBombInfo.QUERYKEY_GET_INDICATOR, null).Count + bomb.WidgetManager.GetWidgetQueryResponses(KMBombInfo.QUERYKEY_GET_PORTS, null).Count > 0);
            // The current record is opened for this mission as the round begins.
            Assert.Equal("firsttime", RecordManager.Instance.GetCurrentRecord().MissionID);
        }

        [Fact]
        public void AMissionStartedFromTheSetupRoomRunsToItsResult()
        {
            // Unlike BootToSetupRoom in InputTests, this boot passes false to
            // RecordUnlockStepsDone; the run must still settle in the Setup state.
            Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(false)));
            Assert.Equal(SceneManager.State.Setup, SceneManager.Instance.CurrentState);

            // Starting from the setup room goes through scene loads, so the test polls, for up to
            // 3000 steps, for a GameplayState whose round has started before it reads the bomb.
            SceneManager.Instance.StartMission("firsttime", 77);
            Assert.True(Engine.RunUntil(() => SceneManager.Instance != null && SceneManager.Instance.GameplayState != null && SceneManager.Instance.GameplayState.RoundStarted, 3000));
            Assert.Equal(77, SceneManager.Instance.GameplayState.Bomb.Seed);
            // The bot solves the whole bomb within 12000 steps; only after that may the state move
            // on to PostGame.
            Assert.True(GameHarness.RunBotRoutine(GameHarness.AddDefuseBot().SolveBomb(), 12000));

            // PostGame must follow the defusal within 1200 steps, and by then the mission counts
            // as beaten and the record holds Defused.
            Assert.True(Engine.RunUntil(() => SceneManager.Instance.CurrentState == SceneManager.State.PostGame, 1200));
            Assert.True(Assets.Scripts.Progression.ProgressionManager.Instance.HasBeatenMission("firsttime"));
            Assert.Equal(GameResultEnum.Defused, RecordManager.Instance.GetCurrentRecord().Result);
        }

        [Fact]
        public void FreeplaySettingsBuildABombOfThatManyModulesWithOneNeedy()
        {
            // Freeplay runs the generator's freeplay mission with seed 8; the settings are set
            // before the scene loads so the round built in it takes them.
            GameHarness.PrepareRound(Assets.Scripts.Missions.FreeplayMissionGenerator.FREEPLAY_MISSION_ID, null, 8);
            GameplayState.FreeplaySettings = new Assets.Scripts.Settings.FreeplaySettings { ModuleCount = 6, Time = 240f, IsHardCore = true, HasNeedy = true };
            UnityEngine.SceneManagement.SceneManager.LoadScene("gameplayScene");
            Assert.True(Engine.RunUntil(() => SceneManager.Instance != null && SceneManager.Instance.GameplayState != null && SceneManager.Instance.GameplayState.RoundStarted, 2000));
            Bomb bomb = SceneManager.Instance.GameplayState.Bomb;

            // ModuleCount 6 with HasNeedy gives five solvable modules plus one needy, so the needy
            // takes one of the six rather than a seventh.
            Assert.Equal(5, bomb.GetSolvableComponentCount());
            Assert.Single(bomb.BombComponents.OfType<NeedyComponent>());
            // IsHardCore leaves a single strike before the bomb is lost.
            Assert.Equal(1, bomb.NumStrikesToLose);
            // The round time comes from the settings' 240 s, not from a mission.
            Assert.Equal(240f, SceneManager.Instance.GameplayState.GetTotalRoundTime());
        }

        [Fact]
        public void TheSameSeedBuildsTheSameBomb()
        {
            // Two rounds from the same mission and seed 4321 must describe their slots
            // identically.
            string first = GameHarness.DescribeBomb(GameHarness.StartRound("firsttime", 4321).Bomb);
            string second = GameHarness.DescribeBomb(GameHarness.StartRound("firsttime", 4321).Bomb);

            Assert.Equal(first, second);
            // The description names each slot's type after an equals sign, so these show the
            // mission places Wires and leaves some slots empty.
            Assert.Contains("=Wires", first);
            Assert.Contains("=Empty", first);
        }

        [Fact]
        public void ASettingWithMoreModulesThanSlotsFillsEverySlot()
        {
            // Asks for fourteen modules where only eleven fit; the extra three are dropped and the
            // round still starts.
            ComponentTypeEnum[] types = Enumerable.Repeat(ComponentTypeEnum.Memory, 14).ToArray();
            GameplayState state = GameHarness.StartRound(5, 300f, 3, types);

            // Two faces of six slots: one holds the timer, eleven hold modules.
            Assert.Equal(11, state.Bomb.GetSolvableComponentCount());
            Assert.Equal(11, state.Bomb.GetMaxModules());
            // With more modules than slots, no slot is left empty.
            Assert.DoesNotContain(state.Bomb.BombComponents, c => c.ComponentType == ComponentTypeEnum.Empty);
        }

        [Fact]
        public void TheRoomsLightsComeOnWithTheModulesAndTheEmergencyLightsAtOneMinuteLeft()
        {
            // A 75 s round puts the one-minute mark 15 s in.
            GameplayState state = GameHarness.StartRound(7, GameHarness.RoundSetting(75f, 3, ComponentTypeEnum.Wires), true);
            LightmapRoom lighting = state.Room.GetComponentInChildren<LightmapRoom>();
            Assets.Scripts.Props.EmergencyLight emergency = state.Room.GetComponentInChildren<Assets.Scripts.Props.EmergencyLight>();

            // At the start the room shows the normal lighting config and the emergency lights are
            // not red.
            Assert.Equal(FacilityRoom.LIGHTS_NORMAL_NAME, lighting.CurrentLightingConfig.Name);
            Assert.NotEqual(UnityEngine.Color.red, emergency.RealtimeLights[0].color);
            // After 14 s, 61 s remain, still above one minute, so the emergency lights must not
            // have turned yet.
            GameHarness.RunGameSeconds(14f);
            Assert.NotEqual(UnityEngine.Color.red, emergency.RealtimeLights[0].color);
            // Two more seconds leave 59 s, past the mark: the emergency lights turn red and the
            // lighting config switches to the emergency one.
            GameHarness.RunGameSeconds(2f);

            Assert.Equal(UnityEngine.Color.red, emergency.RealtimeLights[0].color);
            Assert.Equal(FacilityRoom.LIGHTS_EMERGENCY_NAME, lighting.CurrentLightingConfig.Name);
        }

        [Fact]
        public void AnIdleTeamThatIsDoingWellGetsTheAlarmClockOrTheLightsCut()
        {
            // A long 600 s round with two modules, so solving one still leaves plenty of time to
            // sit idle.
            GameplayState state = GameHarness.StartRound(9, GameHarness.RoundSetting(600f, 3, ComponentTypeEnum.Wires, ComponentTypeEnum.Keypad), true);
            bool alarm = false;
            bool lightsCut = false;
            // Both handlers only OR into their flags, so any alarm switched on, or any lights-off
            // event not flagged initial, counts, and later events cannot clear them.
            Events.EnvironmentEvents.OnAlarmClockChange += on => alarm |= on;
            Events.EnvironmentEvents.OnLightsOff += initial => lightsCut |= !initial;
            // Solves one module of two, then nobody acts.
            Assert.True(GameHarness.RunBotRoutine(GameHarness.AddDefuseBot().SolveSingleModule(), 6000));

            // 25 s of idling must not be enough to trigger either event.
            GameHarness.RunGameSeconds(25f);
            Assert.False(alarm || lightsCut);
            // Within the next 120 s, 145 s of idling in all, one of the two must have happened;
            // either one passes.
            GameHarness.RunGameSeconds(120f);

            Assert.True(alarm || lightsCut);
        }

        [Fact]
        public void AFrontFaceOnlySettingKeepsTheTimerAndModulesOnTheFront()
        {
            // Eight keypads are asked for, more than the front face holds.
            GeneratorSetting setting = GameHarness.RoundSetting(300f, 3, Enumerable.Repeat(ComponentTypeEnum.Keypad, 8).ToArray());
            // Set on the setting before StartRound so the generator sees it when building the
            // bomb.
            setting.FrontFaceOnly = true;
            Bomb bomb = GameHarness.StartRound(6, setting).Bomb;
            BombFace front = bomb.Faces[0];

            // The front face has six slots and one holds the timer, so only five of the eight
            // keypads are placed.
            Assert.Equal(5, bomb.GetSolvableComponentCount());
            // Every solvable module and the timer must sit under the front face, found by walking
            // up to the nearest BombFace.
            Assert.All(bomb.BombComponents.Where(c => c.IsSolvable || c is TimerComponent), c => Assert.Same(front, c.GetComponentInParent<BombFace>()));
            // Every component on any other face is an empty slot.
            Assert.All(bomb.BombComponents.Where(c => c.GetComponentInParent<BombFace>() != front), c => Assert.Equal(ComponentTypeEnum.Empty, c.ComponentType));
        }

        /// <summary>Every solvable module type that has a solver.</summary>
        public static IEnumerable<object[]> SolvableTypes()
        {
            // Needy types are absent; they have their own theories below.
            ComponentTypeEnum[] types =
            {
                ComponentTypeEnum.Wires, ComponentTypeEnum.Password, ComponentTypeEnum.WhosOnFirst, ComponentTypeEnum.Simon,
                ComponentTypeEnum.Memory, ComponentTypeEnum.Morse, ComponentTypeEnum.Keypad, ComponentTypeEnum.Maze,
                ComponentTypeEnum.BigButton, ComponentTypeEnum.Venn, ComponentTypeEnum.WireSequence,
            };
            // Each type goes in a one-element object array, the row shape MemberData passes to a
            // one-parameter theory.
            return types.Select(t => new object[] { t });
        }

        [Fact]
        public void WhosOnFirstAndTheButtonShowTheirWords()
        {
            // Both modules share seed 77's bomb, so their words are fixed from run to run.
            Bomb bomb = GameHarness.StartRound(77, 300f, 3, ComponentTypeEnum.WhosOnFirst, ComponentTypeEnum.BigButton).Bomb;
            WhosOnFirstComponent whosOnFirst = bomb.GetComponentInChildren<WhosOnFirstComponent>();
            ButtonComponent button = bomb.GetComponentInChildren<ButtonComponent>();

            // The shown term is looked up in the rule set by the index the module chose.
            string displayTerm = Assets.Scripts.Rules.WhosOnFirstRuleSet.DisplayTerms[whosOnFirst.CurrentDisplayTermIndex];
            Assert.NotEmpty(whosOnFirst.DisplayText.text);
            // The display and every button label must be the localized form of their terms and not
            // empty.
            Assert.Equal(Localization.GetLocalizedString(displayTerm), whosOnFirst.DisplayText.text);
            Assert.All(whosOnFirst.Buttons, b => Assert.Equal(Localization.GetLocalizedString(b.GetTerm()), b.Text.text));
            Assert.All(whosOnFirst.Buttons, b => Assert.NotEmpty(b.Text.text));
            // The big button's label is its instruction enum's name in upper case.
            Assert.Equal(button.ButtonInstruction.ToString().ToUpperInvariant(), button.Button.text.text);
        }

        [Theory]
        [MemberData(nameof(SolvableTypes))]
        public void TheBotSolvesAModuleAndTheBombIsDefused(ComponentTypeEnum type)
        {
            // One module of the given type, 300 s and three strikes; the bot must solve the whole
            // bomb within 6000 steps.
            GameplayState state = GameHarness.StartRound(77, 300f, 3, type);
            DefuseBot bot = GameHarness.AddDefuseBot();

            Assert.True(GameHarness.RunBotRoutine(bot.SolveBomb(), 6000));

            // A clean solve: no strikes, the timer stopped and the record marked Defused.
            Assert.True(state.Bomb.IsSolved());
            Assert.Equal(0, state.Bomb.NumStrikes);
            Assert.False(state.Bomb.GetTimer().IsUpdating);
            Assert.Equal(GameResultEnum.Defused, RecordManager.Instance.GetCurrentRecord().Result);
        }

        [Fact]
        public void TheBombIsDefusedOnlyWhenItsLastModulePasses()
        {
            GameplayState state = GameHarness.StartRound(76, 300f, 3, ComponentTypeEnum.Wires, ComponentTypeEnum.Keypad);
            DefuseBot bot = GameHarness.AddDefuseBot();

            // After the first module passes, one of two is solved, the bomb is not, and the timer
            // keeps running.
            Assert.True(GameHarness.RunBotRoutine(bot.SolveSingleModule(), 6000));
            Assert.Equal(1, state.Bomb.GetSolvedComponentCount());
            Assert.False(state.Bomb.IsSolved());
            Assert.True(state.Bomb.GetTimer().IsUpdating);

            // Solving the second module is what defuses the bomb.
            Assert.True(GameHarness.RunBotRoutine(bot.SolveSingleModule(), 6000));
            Assert.True(state.Bomb.IsSolved());
        }

        [Theory]
        [MemberData(nameof(SolvableTypes))]
        public void TheBotsStrikeStepStrikesAModuleAndTheLastStrikeExplodesTheBomb(ComponentTypeEnum type)
        {
            // A strike limit of 1 makes the bot's first strike the last, so one strike must
            // explode the bomb.
            GameplayState state = GameHarness.StartRound(78, 300f, 1, type);
            DefuseBot bot = GameHarness.AddDefuseBot();

            Assert.True(GameHarness.RunBotRoutine(bot.StrikeExplodeBomb(), 6000));

            Assert.True(state.Bomb.HasDetonated);
            Assert.Equal(1, state.Bomb.NumStrikes);
            // The struck module stays unsolved.
            Assert.False(state.Bomb.BombComponents.Single(c => c.ComponentType == type).IsSolved);
            GameRecord record = RecordManager.Instance.GetCurrentRecord();
            Assert.Equal(GameResultEnum.ExplodedDueToStrikes, record.Result);
            // The record's Strikes array holds null entries; exactly one is filled, and it names
            // the module type that struck.
            Assert.Equal(type, record.Strikes.Single(s => s != null).ComponentType);
            // Both stats read exactly 1, so each round must begin with these stats at zero.
            Assert.Equal(1, StatsManager.Instance.GetStatIntValue(StatsIDs.STAT_STRIKES));
            Assert.Equal(1, StatsManager.Instance.GetStatIntValue(StatsIDs.STAT_BOMBS_EXPLODED));
        }

        [Fact]
        public void StrikesSpeedTheTimerUpUntilTheLimitExplodesTheBomb()
        {
            // Three strikes allowed on a single Memory module.
            GameplayState state = GameHarness.StartRound(79, 300f, 3, ComponentTypeEnum.Memory);
            DefuseBot bot = GameHarness.AddDefuseBot();
            Bomb bomb = state.Bomb;
            float rateAfterOne = 0f;
            // The handler runs on every strike but samples only when NumStrikes is 1, so
            // rateAfterOne holds the timer's rate right after the first strike.
            Events.BombComponentEvents.OnComponentStrike += (source, final) =>
            {
                if (bomb.NumStrikes == 1)
                {
                    rateAfterOne = bomb.GetTimer().GetRate();
                }
            };

            Assert.True(GameHarness.RunBotRoutine(bot.StrikeExplodeBomb(), 6000));

            // One strike makes the timer run at 1.25; the third meets the limit of 3, explodes the
            // bomb and stops the timer.
            Assert.Equal(1.25f, rateAfterOne);
            Assert.Equal(3, bomb.NumStrikes);
            Assert.True(bomb.HasDetonated);
            Assert.False(bomb.GetTimer().IsUpdating);
        }

        [Fact]
        public void TheBombExplodesWhenItsTimerRunsOut()
        {
            // A 20 s timer: 19 s in, the bomb still stands, and 2 s more takes it past zero.
            GameplayState state = GameHarness.StartRound(80, 20f, 3, ComponentTypeEnum.Wires);

            GameHarness.RunGameSeconds(19f);
            Assert.False(state.Bomb.HasDetonated);
            GameHarness.RunGameSeconds(2f);

            Assert.True(state.Bomb.HasDetonated);
            // Time left stops at 0 rather than going negative, and the display reads 00.00.
            Assert.Equal(0f, state.Bomb.GetTimer().TimeRemaining);
            Assert.Equal(GameResultEnum.ExplodedDueToTime, RecordManager.Instance.GetCurrentRecord().Result);
            Assert.Equal("00.00", state.Bomb.GetTimer().text.text);
        }

        [Theory]
        [InlineData(ComponentTypeEnum.NeedyVentGas)]
        [InlineData(ComponentTypeEnum.NeedyCapacitor)]
        [InlineData(ComponentTypeEnum.NeedyKnob)]
        public void ANeedyModuleActivatesAndItsSolverKeepsItFromStriking(ComponentTypeEnum type)
        {
            GameplayState state = GameHarness.StartRound(81, 600f, 3, type);
            // Picks the round's single needy of this type so its state can be watched.
            NeedyComponent needy = (NeedyComponent)state.Bomb.BombComponents.Single(c => c.ComponentType == type);
            DefuseBot bot = GameHarness.AddDefuseBot();
            bool wasRunning = false;
            // Runs the bot for 150 s of game time, ORing into wasRunning on each call, so a module
            // that ran at any point counts even if it is idle at the end.
            GameHarness.RunBotRoutineFor(bot.SolveBomb(), 150f, () => wasRunning |= needy.State == NeedyComponent.NeedyStateEnum.Running);

            // The needy did run, and the bot kept it from ever striking.
            Assert.True(wasRunning);
            Assert.Equal(0, state.Bomb.NumStrikes);
            Assert.False(state.Bomb.HasDetonated);
        }

        [Theory]
        [InlineData(ComponentTypeEnum.NeedyVentGas)]
        [InlineData(ComponentTypeEnum.NeedyCapacitor)]
        public void ANeedyModuleLeftAloneStrikesWhenItsTimeRunsOut(ComponentTypeEnum type)
        {
            GameplayState state = GameHarness.StartRound(82, 600f, 3, type);
            NeedyComponent needy = (NeedyComponent)state.Bomb.BombComponents.Single(c => c.ComponentType == type);

            // The needy still waits at 4 s and runs by 6 s, so it activates between them.
            GameHarness.RunGameSeconds(4f);
            Assert.Equal(NeedyComponent.NeedyStateEnum.AwaitingActivation, needy.State);
            GameHarness.RunGameSeconds(2f);
            Assert.Equal(NeedyComponent.NeedyStateEnum.Running, needy.State);
            // Its countdown plus one second with nobody acting gives exactly one strike, recorded
            // against its type.
            GameHarness.RunGameSeconds(needy.CountdownTime + 1f);

            Assert.Equal(1, state.Bomb.NumStrikes);
            Assert.Equal(type, RecordManager.Instance.GetCurrentRecord().Strikes.Single(s => s != null).ComponentType);
        }

        [Fact]
        public void TheLoadingSceneShowsForFiveSecondsThenStartsTheRound()
        {
            // Seed 99 is prepared before the loading scene, so the round it leads to must use it.
            GameHarness.PrepareRound("firsttime", null, 99);
            UnityEngine.SceneManagement.SceneManager.LoadScene("gameplayLoadingScene");
            // Taken before any step, so the measure covers the loading scene's whole run.
            float start = UnityEngine.Time.realtimeSinceStartup;

            // Waits, up to 1200 steps, for the gameplay scene's SceneManager to appear.
            Assert.True(Engine.RunUntil(() => SceneManager.Instance != null, 1200));

            // At least 5 s of real time must have passed, and the loading manager must be gone.
            Assert.True(UnityEngine.Time.realtimeSinceStartup - start >= 5f);
            Assert.Null(UnityEngine.Object.FindObjectOfType<GameplayLoadingManager>());
            Assert.True(Engine.RunUntil(() => SceneManager.Instance.GameplayState != null && SceneManager.Instance.GameplayState.RoundStarted, 1200));
            Assert.Equal(99, SceneManager.Instance.GameplayState.Bomb.Seed);
        }

        [Fact]
        public void ARetryAfterAnExplosionLoadsTheSameBombAgain()
        {
            // A 10 s round with two modules and seed 555, whose layout is saved before it runs
            // out.
            GameplayState state = GameHarness.StartRound(555, GameHarness.RoundSetting(10f, 3, ComponentTypeEnum.Wires, ComponentTypeEnum.Simon));
            string layout = GameHarness.DescribeBomb(state.Bomb);
            // Nobody acts, so the timer runs out and the bomb explodes.
            Assert.True(Engine.RunUntil(() => state.Bomb.HasDetonated, 1200));

            // Re-enters gameplay with true, the retry this test is named for.
            SceneManager.Instance.EnterGameplayState(true);
            // The old GameplayState may still report RoundStarted, so the wait also requires a
            // different instance from the one saved above.
            Assert.True(Engine.RunUntil(() => SceneManager.Instance != null && !ReferenceEquals(SceneManager.Instance.GameplayState, state) && SceneManager.Instance.GameplayState != null && SceneManager.Instance.GameplayState.RoundStarted, 2000));

            // The new bomb has the saved layout and has not detonated.
            Assert.Equal(layout, GameHarness.DescribeBomb(SceneManager.Instance.GameplayState.Bomb));
            Assert.False(SceneManager.Instance.GameplayState.Bomb.HasDetonated);
        }

        [Fact]
        public void TheWidgetsAnswerTheEdgeworkQuestionsAndLightUpWithTheRound()
        {
            Bomb bomb = GameHarness.StartRound("firsttime", 2468).Bomb;
            Widget[] widgets = bomb.GetComponentsInChildren<Widget>();

            // The serial number that every bomb has, then five optional widgets.
            Assert.Equal(6, widgets.Length);
            SerialNumberWidget serial = widgets.OfType<SerialNumberWidget>().Single();
            // Five capitals or digits followed by a digit.
            Assert.Matches("^[A-Z0-9]{5}[0-9]$", serial.SerialNumber);
            // The serial agrees across the widget, the WidgetHelpers query and the text shown.
            Assert.Equal(serial.SerialNumber, WidgetHelpers.GetSerialNumber(bomb.WidgetManager));
            Assert.Equal(serial.SerialNumber, serial.SerialText.text);
            // Battery totals from the widgets and from the queries must agree.
            int batteries = widgets.OfType<BatteryWidget>().Sum(w => w.GetNumberOfBatteries());
            Assert.Equal(batteries, WidgetHelpers.GetTotalBatteries(bomb.WidgetManager));
            foreach (IndicatorWidget indicator in widgets.OfType<IndicatorWidget>())
            {
                Assert.Contains(indicator.Label, WidgetHelpers.GetIndicatorLabels(bomb.WidgetManager));
                // Each indicator's lit state matches both the query by its label and its LED
                // object's active flag.
                Assert.Equal(indicator.On, WidgetHelpers.HasLitIndicator(bomb.WidgetManager, indicator.Label));
                Assert.Equal(indicator.On, indicator.LEDOn.activeSelf);
            }
            // As many distinct labels as indicators, so no label repeats.
            Assert.Equal(widgets.OfType<IndicatorWidget>().Count(), WidgetHelpers.GetIndicatorLabels(bomb.WidgetManager).Distinct().Count());
        }
    }
}
