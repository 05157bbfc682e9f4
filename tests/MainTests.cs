// The main scene (M2 stage changes, M5 setup room, L10/M11 binder, L12 freeplay briefcase, M10/G dossier, M8 result pages).
using Assets.Scripts.AutomatedTesting;
using Assets.Scripts.Progression;
using EngineStandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MainTests : System.IDisposable
    {
        public void Dispose()
        {
            GameHarness.ForgetHeldSceneLoads();
        }

        [Fact]
        public void AFreshSaveShowsTheOverviewThenTheVerificationCode()
        {
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                Assert.True(GameHarness.BootToMainScene());
                Assert.Equal(SceneManager.State.Unlock, SceneManager.Instance.CurrentState);
                DefuseBot bot = GameHarness.NewBot();

                Assert.True(GameHarness.RunBot(bot, bot.HandleGameOverview()));
                Assert.True(ProgressionManager.Instance.HasWatchedGameOverview());
                Assert.True(ProgressionManager.Instance.HasBeatenMission("gameoverviewtutorial"));
                Assert.False(ProgressionManager.Instance.HasUnlockedCurrentBombClass());

                Assert.True(GameHarness.RunBot(bot, bot.HandleVerificationScreen()));
                Assert.True(ProgressionManager.Instance.HasUnlockedCurrentBombClass());
                Assert.True(Engine.RunUntil(() => MenuManager.Instance.CurrentScreen is ControlsTutorialIntro, 300));
                Assert.Equal(SceneManager.State.Unlock, SceneManager.Instance.CurrentState);
                Assert.Empty(log.Errors);
            }
        }

        [Fact]
        public void AReturningPlayerEntersTheSetupRoom()
        {
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
                Engine.Run(300);
                Assert.Equal(SceneManager.State.Setup, SceneManager.Instance.CurrentState);
                Assert.Empty(log.Errors);
            }
        }

        [Fact]
        public void AMissionChosenInTheBinderStartsTheRound()
        {
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(false)));
                GameHarness.MarkScenes("gameplayLoadingScene", "gameplayScene");
                DefuseBot bot = GameHarness.NewBot();

                Assert.True(GameHarness.RunBot(bot, bot.StartMission(new TestMissionData { MissionID = "firsttime", OverrideBombSeed = true, RequestedBombSeed = 7 })));
                Assert.True(Engine.RunUntil(() => GameHarness.SceneLoaded("gameplayLoadingScene"), 600));

                Assert.Equal("firsttime", GameplayState.MissionToLoad);
                Assert.Equal(7, GameplayState.BombSeedToUse);
                Assert.Null(GameplayState.FreeplaySettings);
                Assert.Empty(log.Errors);
            }
        }
    }
}
