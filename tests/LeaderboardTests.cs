// Leaderboard requests through the services and the Steam stand-in's leaderboards, and the start's
// submission of unreported best scores.
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Leaderboards;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Services;
using EngineStandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// These tests run the requests through AbstractServices.Instance.LeaderboardMediator. Only the
    /// tests wrapped in WithSteamRunning get real answers; without that wrapper the request comes
    /// back as an error.
    /// </summary>
    public class LeaderboardTests
    {
        /// <summary>
        /// Sends a list request for one mission and pumps the engine until the entries callback
        /// fires, then returns the entries and drops the total. The handler is attached before
        /// MakeRequest, so an answer given during the call is still caught. The test fails if no
        /// answer arrives within 300.
        /// </summary>
        private static List<LeaderboardEntry> List(object caller, string missionID)
        {
            List<LeaderboardEntry> listed = null;
            LeaderboardListRequest list = new LeaderboardListRequest(caller, missionID, false, false);
            list.OnRecievedLeaderboard += (entries, total) => listed = entries;
            AbstractServices.Instance.LeaderboardMediator.MakeRequest(list);
            Assert.True(Engine.RunUntil(() => listed != null, 300));
            return listed;
        }

        [Fact]
        public void ASubmittedScoreIsListedForThePlayer()
        {
            GameHarness.WithSteamRunning(() =>
            {
                Assert.True(GameHarness.BootToMainScene());
                bool submitted = false;
                // Submits score 123456 for the mission ID "firsttime"; the submit request is not
                // waited on by itself.
                LeaderboardSubmitRequest submit = new LeaderboardSubmitRequest(this, "firsttime", 123456, false);
                submit.OnSubmitComplete += () => submitted = true;
                AbstractServices.Instance.LeaderboardMediator.MakeRequest(submit);

                // Listing happens after the submission, and Assert.Single requires the board to
                // hold exactly one entry, the player's. That is why rank 1 is expected. By the
                // time the list answers, the submit callback is expected to have fired too.
                LeaderboardEntry me = Assert.Single(List(this, "firsttime"));

                Assert.True(submitted);
                Assert.True(me.IsMe);
                Assert.Equal(123456, me.Score);
                Assert.Equal(1, me.Rank);
            });
        }

        [Fact]
        public void WithoutSteamAListRequestAnswersWithAnError()
        {
            // No WithSteamRunning wrapper here, so the mediator has no Steam to ask.
            Assert.True(GameHarness.BootToMainScene());
            string error = null;
            LeaderboardListRequest list = new LeaderboardListRequest(this, "firsttime", false, false);
            list.OnLeaderboardError += term => error = term;

            AbstractServices.Instance.LeaderboardMediator.MakeRequest(list);

            Assert.True(Engine.RunUntil(() => error != null, 300));
            // The error handler receives a term, and the test expects the request's own load-error
            // constant instead of a list.
            Assert.Equal(LeaderboardRequest.LEADERBOARD_ERROR_LOAD, error);
        }

        [Fact]
        public void AnUnreportedBestScoreIsSubmittedWhenTheMainSceneLoads()
        {
            GameHarness.WithSteamRunning(() =>
            {
                // The round is recorded in a separate boot, before the main scene is loaded, and
                // saved into dir. The later main-scene boot reuses the same dir, so it finds a
                // best record that was never submitted.
                string dir = GameHarness.NewWorld();
                GameHarness.Boot();
                MissionManager.Instance.Initialize();
                // The mission manager is initialized first, then the record manager, and its
                // Initialized flag is awaited before any round is started.
                RecordManager.Instance.Initialize();
                Engine.RunUntil(() => RecordManager.Instance.Initialized, 60);
                // The mission exists only in memory: it is named "firsttime" with a 300-second
                // limit and 3 strikes, enough for the record manager to build a round.
                Mission mission = ScriptableObject.CreateInstance<Mission>();
                mission.name = "firsttime";
                mission.GeneratorSetting = new GeneratorSetting { TimeLimit = 300f, NumStrikes = 3 };
                RecordManager.Instance.StartNewRound(mission, null, null);
                // A defused result with 100f and 100f; the reported score for it is checked at the
                // end of the test.
                RecordManager.Instance.SetResult(GameResultEnum.Defused, 100f, 100f);
                RecordManager.Instance.FinalizeRound();
                // Writing the save data is what lets the next boot see this round.
                RecordManager.Instance.WriteRecordsSaveData();

                Assert.True(GameHarness.BootToMainScene(dir: dir));
                // The wait's result is not asserted, so a timeout shows up as the failure of the
                // flag assertion below.
                Engine.RunUntil(() => RecordManager.Instance.GetBestRecordForMission("firsttime").SubmittedToLeaderboard, 600);

                Assert.True(RecordManager.Instance.GetBestRecordForMission("firsttime").SubmittedToLeaderboard);
                // The board must hold just this one entry, with the score that the defused round
                // above is submitted as.
                Assert.Equal(200000, Assert.Single(List(this, "firsttime")).Score);
            });
        }
    }
}
