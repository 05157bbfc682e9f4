// The game's own test runner (-runTests), started from the player's command line as a person would, and the automated player's rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Assets.Scripts.AutomatedTesting;
using Assets.Scripts.Missions;
using Xunit;

namespace Tests
{
    public class AutomatedTestingTests
    {
        /// <summary>A fresh persistent data folder for one run of the player.</summary>
        internal static string NewDataFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Runs the player in the data folder (also its working folder) with the switches to its end; its output.</summary>
        internal static string PlayerLog(string dir, params string[] switches)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet") { WorkingDirectory = dir, RedirectStandardOutput = true };
            start.ArgumentList.Add(typeof(Player.Program).Assembly.Location);
            foreach (string s in switches)
            {
                start.ArgumentList.Add(s);
            }
            start.Environment["PERSISTENT_DATA_PATH"] = dir;
            using (Process player = Process.Start(start))
            {
                string log = player.StandardOutput.ReadToEnd();
                Assert.True(player.WaitForExit(300000));
                Assert.Equal(0, player.ExitCode);
                return log;
            }
        }

        /// <summary>Runs the player with the switches in the data folder until the game quits; the report's testsuite.</summary>
        private static XElement RunPlayer(string dir, out string log, params string[] switches)
        {
            log = PlayerLog(dir, new[] { "--frames", "400000" }.Concat(switches).ToArray());
            Assert.Contains("Player: the game quit.", log);
            return XDocument.Load(Path.Combine(dir, "test_report.xml")).Root.Element("testsuite");
        }

        private static XElement RunPlayer(params string[] switches)
        {
            string log;
            return RunPlayer(NewDataFolder(), out log, switches);
        }

        /// <summary>The save a soak run starts from: the title skipped (a player setting), and freeplay unlocked when the first mission is beaten.</summary>
        private static string SoakDataFolder(bool firstMissionBeaten)
        {
            string dir = NewDataFolder();
            File.WriteAllText(Path.Combine(dir, "playerSettings.xml"), "<PlayerSettings><SkipTitleScreen>true</SkipTitleScreen></PlayerSettings>");
            if (firstMissionBeaten)
            {
                WriteBeaten(dir, "firsttime");
            }
            return dir;
        }

        /// <summary>A progression save in which the missions are beaten.</summary>
        private static void WriteBeaten(string dir, params string[] missions)
        {
            string items = string.Concat(missions.Select(m => "<item><key><string>" + m + "</string></key><value><boolean>true</boolean></value></item>"));
            File.WriteAllText(Path.Combine(dir, "progression.xml"), "<ProgressionData><MissionProgression>" + items + "</MissionProgression></ProgressionData>");
        }

        private static IEnumerable<string> TestNames(XElement suite)
        {
            return suite.Elements("testcase").Select(t => t.Attribute("name").Value);
        }

        [Fact]
        public void TheFirstBombFixtureDefusesTheFirstMissionAndTheGameQuits()
        {
            string dir = NewDataFolder();
            string log;
            XElement suite = RunPlayer(dir, out log, "-runTests", "FirstBombTestFixture");

            Assert.Equal("1", suite.Attribute("tests").Value);
            Assert.Equal("0", suite.Attribute("failures").Value);
            Assert.Equal("0", suite.Attribute("errors").Value);
            Assert.Contains("Round result: Defused", suite.Element("testcase").Element("system-out").Value);
            // The progression keeps the module types disarmed; the stats stay as they were, as the runner disables their changes.
            Assert.Equal(new[] { "Password", "WhosOnFirst", "Wires" }, XDocument.Load(Path.Combine(dir, "progression.xml")).Root.Element("DisarmedComponentTypes").Elements().Select(e => e.Value).OrderBy(v => v));
            Assert.False(File.Exists(Path.Combine(dir, "stats.xml")));
        }

        [Theory]
        [InlineData("SolveMissionsTestFixture", false, 33, null)]
        // The profiled round is a freeplay round, unlocked once the first mission is beaten.
        [InlineData("ProfilerTestFixture -captureProfilerData", true, 1, "ProfilerData/TestPassFreeplay.csv")]
        [InlineData("UnlockStateTestFixture", false, 2, null)]
        [InlineData("VerificationTestFixture", false, 1, null)]
        [InlineData("CaptureVerificationScreenshotsTestFixture", false, 1, "Screenshots/bombmanualdotcom/img/lang/en/verification-screen.png")]
        [InlineData("CaptureMarketingScreenshotsTestFixture", false, 6, "Screenshots/marketing/en/gameplay-1280x720_en.png")]
        public void AFixtureRunsItsTestsReportsThemPassedAndLeavesItsFiles(string switches, bool firstMissionBeaten, int tests, string file)
        {
            string dir = NewDataFolder();
            if (firstMissionBeaten)
            {
                WriteBeaten(dir, "firsttime");
            }
            string log;
            XElement suite = RunPlayer(dir, out log, ("-runTests " + switches).Split(' '));

            Assert.Equal(tests.ToString(), suite.Attribute("tests").Value);
            Assert.Equal("0", suite.Attribute("failures").Value);
            Assert.Equal("0", suite.Attribute("errors").Value);
            Assert.True(file == null || File.Exists(Path.Combine(dir, file)));
        }

        [Fact]
        public void TheSaveFileFixtureFindsThePreparedSavesMissionsLockedAndUnlocked()
        {
            string dir = NewDataFolder();
            WriteBeaten(dir, "firsttime", "somethingoldsomethingnew");
            string log;
            XElement suite = RunPlayer(dir, out log, "-runTests", "SaveFileTestFixture");

            Assert.Equal("4", suite.Attribute("tests").Value);
            Assert.Equal("0", suite.Attribute("failures").Value);
            Assert.Equal("0", suite.Attribute("errors").Value);
        }

        [Fact]
        public void TheSoakFixtureRunsTheFirstRunStepsTheTutorialsAndFifteenRandomFreeplayRounds()
        {
            string log;
            XElement suite = RunPlayer(SoakDataFolder(true), out log, "-runTests", "SoakTestFixture");

            // Its cases are listed before the main scene loads the mission database, so the first pass has no mission cases.
            string[] freeplay = Enumerable.Repeat(new[] { "TestStrikeFailFreeplay", "TestTimeFailFreeplay", "TestPassFreeplay" }, 5).SelectMany(n => n).ToArray();
            Assert.Equal(new[] { "TestVerificationUnlockThenGamepadTutorial", "TestGameOverview", "TestGamepadTutorial" }.Concat(freeplay), TestNames(suite));
            Assert.Equal("0", suite.Attribute("errors").Value);
            // A random round of many modules in 30 s can ask more than the bot does in time (two frames a press, 60 frames
            // a second at six times the speed): such a pass case fails on the round's result, and the run goes on.
            foreach (XElement failed in suite.Elements("testcase").Where(t => t.Element("failure") != null))
            {
                Assert.Equal("TestPassFreeplay", failed.Attribute("name").Value);
                Assert.Contains("RoundResult check failed. Expected: Defused,  Actual: ExplodedDueToTime", failed.Element("system-out").Value);
            }
        }

        [Fact]
        public void ATestThatThrowsIsReportedFailedAndTheRunGoesOn()
        {
            string log;
            // Without the first mission beaten the setup room has no freeplay device, so each freeplay case throws.
            XElement suite = RunPlayer(SoakDataFolder(false), out log, "-runTests", "SoakTestFixture");

            List<XElement> cases = suite.Elements("testcase").ToList();
            Assert.Equal(18, cases.Count);
            Assert.All(cases.Take(3), c => Assert.Null(c.Element("failure")));
            Assert.All(cases.Skip(3), c => Assert.Contains("System.NullReferenceException", c.Element("system-out").Value));
            Assert.Equal("15", suite.Attribute("failures").Value);
        }

        [Fact]
        public void AnUnknownFixtureNameGivesAnErrorEntryAndTheGameQuits()
        {
            XElement suite = RunPlayer("-runTests", "NoSuchTestFixture");

            Assert.Equal("No test fixtures found", suite.Element("testcase").Attribute("name").Value);
            Assert.Equal("1", suite.Attribute("errors").Value);
        }

        [Fact]
        public void TheRunnerRepeatsItsFixturesUntilStopAfterHasPassedAtTheAskedTimeScale()
        {
            string log;
            // At time scale 3 the first pass (from the title) takes about 18 real seconds and the second 14; the limit
            // of 0.007 hours (25 s) lies between the end of the first and of the second.
            XElement suite = RunPlayer(NewDataFolder(), out log, "-runTests", "FirstBombTestFixture", "-timeScale", "3", "-stopAfter", "0.007");

            Assert.Equal(2, Regex.Matches(log, "Running test case \"TestPassFirstTime\" setup").Count);
            // The report is written anew on each pass.
            Assert.Equal("1", suite.Attribute("tests").Value);
            Assert.Equal("0", suite.Attribute("failures").Value);
            // The round's timer runs at three times real time; the real time also holds the wait for the lights
            // before the timer starts (about 1.7 at time scale 3, 3.5 at the default 6).
            Match round = Regex.Match(log, @"Round result: Defused, time elapsed ([0-9.]+)s, time remaining [0-9.]+s, real time ([0-9.]+)s");
            float ratio = float.Parse(round.Groups[1].Value, CultureInfo.InvariantCulture) / float.Parse(round.Groups[2].Value, CultureInfo.InvariantCulture);
            Assert.InRange(ratio, 1.5f, 2f);
        }

        [Fact]
        public void ASecondTestManagerThrowsAndTheFirstStaysTheRunner()
        {
            GameHarness.NewWorld();
            GameHarness.Boot();
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                TestManager first = new UnityEngine.GameObject("TestManager").AddComponent<TestManager>();
                first.enabled = false;

                new UnityEngine.GameObject("TestManager").AddComponent<TestManager>();

                Assert.Same(first, TestManager.Instance);
                Assert.Contains(log.Errors, e => e.Contains("Only one TestManager should be instantiated!"));
            }
        }

        [Theory]
        [InlineData(ComponentTypeEnum.Keypad, false)]
        [InlineData(ComponentTypeEnum.Wires, true)]
        public void TheBotStrikesASolvedModuleOnlyWhileItsSolverFindsAWrongInputLeft(ComponentTypeEnum type, bool solvedModuleStruck)
        {
            GameplayState state = GameHarness.StartRound(79, 300f, 1, type, type);
            DefuseBot bot = GameHarness.AddDefuseBot();
            Assert.True(GameHarness.RunBotRoutine(bot.SolveSingleModule(), 6000));
            BombComponent solved = state.Bomb.BombComponents.Single(c => c.ComponentType == type && c.IsSolved);
            List<BombComponent> struck = new List<BombComponent>();
            Events.BombComponentEvents.OnComponentStrike += (c, finalStrike) => struck.Add(c);

            Assert.True(GameHarness.RunBotRoutine(bot.StrikeExplodeBomb(), 6000));

            Assert.True(state.Bomb.HasDetonated);
            Assert.Equal(solvedModuleStruck, struck.Single() == solved);
            Assert.True(solved.IsSolved);
        }

        [Theory]
        [InlineData("onestepup", false, "Mission is locked and cannot be run right now!: onestepup")]
        [InlineData("firsttime", true, "Mission firsttime is unlocked but we expected to be locked!")]
        public void TheBotLogsAnErrorAndOpensNoMissionWhenTheLockIsNotAsItExpects(string missionId, bool expectLocked, string error)
        {
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(false)));
                BombBinder binder = UnityEngine.Object.FindObjectOfType<BombBinder>();
                DefuseBot bot = GameHarness.MainBot();

                Assert.True(GameHarness.RunMainBot(bot, bot.GoToMissionDetailPage(new TestMissionData { MissionID = missionId }, expectLocked)));

                Assert.Contains(log.Errors, e => e.EndsWith(error));
                Assert.False(binder.MissionDetailPage.gameObject.activeSelf);
                Assert.Equal(SceneManager.State.Setup, SceneManager.Instance.CurrentState);
            }
        }

        [Fact]
        public void TheBotLogsAWrongStateAndItsWaitForAScreenThatNeverShowsTimesOut()
        {
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
                DefuseBot bot = GameHarness.MainBot();

                // The overview's screen shows only in the unlock stage; the bot waits on (the timeout only logs).
                Assert.False(GameHarness.RunMainBot(bot, bot.HandleGameOverview(), 2400));

                Assert.Contains(log.Errors, e => e.EndsWith("Wrong state! Expected: Unlock Actual: Setup"));
                Assert.Contains(log.Errors, e => e.Contains("has expired! Time: 30 Realtime: False"));
            }
        }
    }
}
