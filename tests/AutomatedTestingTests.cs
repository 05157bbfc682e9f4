// The game's own test runner (-runTests), started from the player's command line as a person would (A1, A2).
using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Linq;
using Xunit;

namespace Tests
{
    public class AutomatedTestingTests
    {
        /// <summary>Runs the player with the switches in a fresh data folder; the report's XML, or null.</summary>
        private static XDocument RunPlayer(params string[] switches)
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            ProcessStartInfo start = new ProcessStartInfo("dotnet") { WorkingDirectory = dir, RedirectStandardOutput = true };
            start.ArgumentList.Add(typeof(Player.Program).Assembly.Location);
            foreach (string s in switches)
            {
                start.ArgumentList.Add(s);
            }
            start.Environment["PERSISTENT_DATA_PATH"] = dir;
            using (Process player = Process.Start(start))
            {
                player.StandardOutput.ReadToEnd();
                Assert.True(player.WaitForExit(300000));
                Assert.Equal(0, player.ExitCode);
            }
            string report = Path.Combine(dir, "test_report.xml");
            return File.Exists(report) ? XDocument.Load(report) : null;
        }

        [Fact]
        public void TheFirstBombFixtureDefusesTheFirstMissionAndTheGameQuits()
        {
            XDocument report = RunPlayer("--frames", "200000", "-runTests", "FirstBombTestFixture");

            XElement suite = report.Root.Element("testsuite");
            Assert.Equal("1", suite.Attribute("tests").Value);
            Assert.Equal("0", suite.Attribute("failures").Value);
            Assert.Equal("0", suite.Attribute("errors").Value);
            Assert.Contains("Round result: Defused", suite.Element("testcase").Element("system-out").Value);
        }

        [Theory]
        [InlineData("SolveMissionsTestFixture")]
        [InlineData("ProfilerTestFixture")]
        [InlineData("UnlockStateTestFixture")]
        [InlineData("VerificationTestFixture")]
        [InlineData("SaveFileTestFixture")]
        [InlineData("CaptureMarketingScreenshotsTestFixture")]
        [InlineData("CaptureVerificationScreenshotsTestFixture")]
        public void AFixtureRunsItsTestsAndReportsThemPassed(string fixture)
        {
            XDocument report = RunPlayer("--frames", "400000", "-runTests", fixture);

            XElement suite = report.Root.Element("testsuite");
            Assert.NotEqual("0", suite.Attribute("tests").Value);
            Assert.Equal("0", suite.Attribute("failures").Value);
            Assert.Equal("0", suite.Attribute("errors").Value);
        }
    }
}
