// A round's extras: a tournament round (M13), the spectator overlay (M61), the music (L20, M62, M63), a mission id that does not exist.
using System.IO;
using System.Linq;
using Assets.Scripts.AutomatedTesting;
using Assets.Scripts.Records;
using Assets.Scripts.Tournaments;
using EngineStandIn;
using Player;
using Xunit;

namespace Tests
{
    public class RoundExtrasTests
    {
        [Fact]
        public void ATournamentRoundStartsFromTheWhiteboardWithTheRoundsSeedAndPassesTheTurnOn()
        {
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                Tournament tournament = GameHarness.BootToTournament(new[] { "firsttime" }, new[] { "Reds", "Blues" }, 5);
                Assert.NotNull(tournament);
                Assert.Equal(SceneManager.State.Setup, SceneManager.Instance.CurrentState);
                TournamentWhiteboard board = UnityEngine.Object.FindObjectOfType<TournamentWhiteboard>();
                Assert.Equal("Reds", board.CurrentTeamText.text);
                Assert.Equal("5:00", board.TournamentDetailPage.TextTime.text);
                DefuseBot bot = GameHarness.MainBot();

                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(board.TournamentDetailPage.StartButton)));
                Assert.True(GameHarness.RunMainBot(bot, bot.WaitForState(SceneManager.State.Gameplay), 3000));
                Assert.Equal(tournament.Rounds[0].Seed, SceneManager.Instance.GameplayState.Bomb.Seed);
                Assert.True(GameHarness.RunMainBot(bot, bot.SolveBomb(), 20000));
                Assert.True(Engine.RunUntil(() => SceneManager.Instance.CurrentState == SceneManager.State.PostGame, 1200));
                ResultTournamentPage page = SceneManager.Instance.PostGameState.Room.BombBinder.ResultTournamentPage;
                Assert.True(page.gameObject.activeSelf);
                Assert.Equal("Reds", page.TeamName.text);
                Assert.StartsWith("Reds: 1", page.Standings.text);

                Assert.True(GameHarness.RunMainBot(bot, bot.GoToSetupRoom(), 3000));
                board = UnityEngine.Object.FindObjectOfType<TournamentWhiteboard>();
                Assert.Equal("Blues", board.CurrentTeamText.text);
                Assert.Equal(1, TournamentManager.Instance.CurrentTournament.CurrentTurnIndex);
                Assert.Empty(log.Errors);
            }
        }
    }
}
