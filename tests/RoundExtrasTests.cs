// A round's extras: a tournament round, the spectator overlay, the music, a mission id that does not exist.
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

        [Fact]
        public void ATournamentRoundOfAMissionIdThatDoesNotExistCannotBeStarted()
        {
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                Tournament tournament = GameHarness.BootToTournament(new[] { "nosuchmission" }, new[] { "Reds" }, 5);
                Assert.Null(Assets.Scripts.Missions.MissionManager.Instance.GetMission("nosuchmission"));
                TournamentWhiteboard board = UnityEngine.Object.FindObjectOfType<TournamentWhiteboard>();
                Assert.Equal("BombBinder/TournamentComplete", board.TournamentDetailPage.TextTitle.Term);
                Assert.Equal(string.Empty, board.TournamentDetailPage.TextTime.text);
                DefuseBot bot = GameHarness.MainBot();

                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(board.TournamentDetailPage.StartButton)));
                GameHarness.RunGameSeconds(3f);
                Assert.Equal(SceneManager.State.Setup, SceneManager.Instance.CurrentState);
                Assert.Equal(0, tournament.CurrentRoundIndex);
                Assert.Empty(log.Errors);
            }
        }

        [Fact]
        public void ACompletedTournamentShowsTheCompleteTitleAndTheStandings()
        {
            Tournament tournament = GameHarness.BootToTournament(new[] { "firsttime" }, new[] { "Reds", "Blues" }, 5);
            tournament.RecordResult(new GameRecord { Result = GameResultEnum.Defused, TimeElapsed = 90f });
            tournament.StartNextTurn();
            tournament.RecordResult(new GameRecord { Result = GameResultEnum.Defused, TimeElapsed = 60f });
            tournament.StartNextTurn();
            TournamentWhiteboard board = UnityEngine.Object.FindObjectOfType<TournamentWhiteboard>();
            board.UpdateState();

            Assert.True(tournament.IsComplete);
            Assert.False(TournamentManager.Instance.IsRunningTournament());
            Assert.Equal("BombBinder/TournamentComplete", board.TournamentDetailPage.TextTitle.Term);
            Assert.Equal(string.Empty, board.CurrentTeamText.text);
            Assert.Equal("Blues: 1 (1:00)\nReds: 1 (1:30)", board.StandingsText.text);
        }

        [Fact]
        public void TheSpectatorOverlayShowsTheBombTimerOrTheScoreboard()
        {
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                GameplayState state = GameHarness.StartRound("firsttime", 12);
                MirroredDisplayOverlay overlay = UnityEngine.Object.Instantiate(Engine.BuildAsset(Scenes.BuildRoundMirroredDisplayOverlay)).GetComponent<MirroredDisplayOverlay>();
                Engine.Step();

                Assert.True(overlay.BombTimerOverlay.gameObject.activeSelf);
                Assert.False(overlay.ScoreboardOverlay.gameObject.activeSelf);
                TimerComponent timer = state.Bomb.GetTimer();
                Assert.Equal(timer.GetFormattedTime(timer.TimeRemaining, true), overlay.BombTimerOverlay.Text.text);
                Assert.NotEqual(string.Empty, overlay.BombTimerOverlay.Text.text);

                TournamentSettings settings = new TournamentSettings();
                settings.MissionIDs.Add("firsttime");
                settings.TeamNames.Add("Reds");
                TournamentManager.Instance.CurrentTournament = new Tournament(settings);
                overlay.EnableScoreboard();
                Engine.Step();
                Assert.False(overlay.BombTimerOverlay.gameObject.activeSelf);
                Assert.Equal("Reds: 0 (0:00)", overlay.ScoreboardOverlay.Text.text);
                TournamentManager.Instance.CurrentTournament = null;
                Assert.Empty(log.Errors);
            }
        }

        [Fact]
        public void TheSpectatorWarningShowsOnlyWhenTheDeviceMirrorsToADisplay()
        {
            GameHarness.StartRound("firsttime", 12);
            MirroredDisplayOverlay overlay = UnityEngine.Object.Instantiate(Engine.BuildAsset(Scenes.BuildRoundMirroredDisplayOverlay)).GetComponent<MirroredDisplayOverlay>();

            overlay.ShowSpecatorWarning();
            Engine.Step();

            Assert.False(overlay.SpectatorWarning.gameObject.activeSelf);

            // A headset that mirrors its view to the monitor.
            typeof(Assets.Scripts.VR.AbstractVRDevice).GetField("instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, new Assets.Scripts.VR.KTSteamVRDevice());
            UnityEngine.XR.XRSettings.showDeviceView = true;
            overlay.ShowSpecatorWarning();
            GameHarness.RunGameSeconds(1f);
            Assert.True(overlay.SpectatorWarning.gameObject.activeSelf);
            Assert.True(overlay.SpectatorWarning.Opacity > 0f);
            GameHarness.RunGameSeconds(5f);
            Assert.False(overlay.SpectatorWarning.gameObject.activeSelf);
        }

        [Fact]
        public void TheGameplayMusicStingsThenPlaysTheFinalTrackForTheLast30Seconds()
        {
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                GameplayState state = GameHarness.StartMusicRound("GameRoomA", 45f);
                GameplayMusicController music = MusicManager.Instance.GameplayMusicController;
                DarkTonic.MasterAudio.PlaylistController playlist = music.GetComponent<DarkTonic.MasterAudio.PlaylistController>();

                Assert.Equal("GameRoomA", playlist.CurrentPlaylist.playlistName);
                Assert.Equal(0, GameHarness.GameplaySongIndex());
                Assert.Equal("Stinger", music.Settings.StingerName);
                Assert.True(Engine.RunUntil(() => state.GetTimeRemaining() < 36f, 1200));
                Assert.Null(music.Settings.StingerName);
                Assert.Equal(0, GameHarness.GameplaySongIndex());
                Assert.True(Engine.RunUntil(() => state.GetTimeRemaining() < 29.5f, 1200));
                Assert.Equal(1, GameHarness.GameplaySongIndex());
                Assert.Empty(log.Errors);
            }
        }

        [Fact]
        public void APlaylistWithoutAStingerStillTakesTheFinalTrack()
        {
            GameplayState state = GameHarness.StartMusicRound("GameJam", 40f);

            Assert.True(Engine.RunUntil(() => state.GetTimeRemaining() < 29.5f, 1200));
            Assert.Null(MusicManager.Instance.GameplayMusicController.Settings.StingerName);
            Assert.Equal(1, GameHarness.GameplaySongIndex());
        }

        [Fact]
        public void TheSetupRoomAndTheResultPlayTheirStagesMusic()
        {
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                PostGameState postGame = GameHarness.ShowResultAfterRound("firsttime", null, GameResultEnum.ExplodedDueToTime);
                DarkTonic.MasterAudio.PlaylistController playlist = MusicManager.Instance.MusicController.GetComponent<DarkTonic.MasterAudio.PlaylistController>();

                Assert.NotNull(postGame);
                Assert.Equal("PostGameLose", playlist.CurrentPlaylist.playlistName);
                MusicManager.Instance.PlaySetupMusic();
                Assert.StartsWith("SetupRoom", playlist.CurrentPlaylist.playlistName);
                MusicManager.Instance.MusicController.ShouldFade = false;
                MusicManager.Instance.PlaySetupMusic();
                Assert.Equal("Intro", playlist.CurrentPlaylist.playlistName);
                Assert.Empty(log.Errors);
            }
        }

        [Fact]
        public void TheGameplaySongChoiceStopsAtTheEndsOfTheList()
        {
            Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
            MusicManager music = MusicManager.Instance;

            Assert.Equal("GameRoomA", music.GetCurrentGameplayTitle());
            Assert.Equal("GameRoomA", music.PreviousGameplaySong());
            for (int i = 0; i < 10; i++)
            {
                music.NextGameplaySong();
            }
            Assert.Equal("GameRoomG", music.NextGameplaySong());
            Assert.Equal("GameRoomF", music.PreviousGameplaySong());
        }

        [Fact]
        public void MusicFadesOnlyWhenFadingIsOnAndIsSilentUntilAVolumeIsSet()
        {
            GameHarness.NewWorld();
            UnityEngine.GameObject go = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UnityEngine.GameObject>("All/Prefabs/MusicManager"));
            MusicController controller = go.GetComponent<MusicManager>().MusicController;
            DarkTonic.MasterAudio.PlaylistController playlist = controller.GetComponent<DarkTonic.MasterAudio.PlaylistController>();

            controller.FadeToVolume(1f, 0f);
            Assert.Equal(0f, playlist.PlaylistVolume);
            controller.SetVolume(0.8f, false);
            controller.ShouldFade = false;
            controller.FadeToVolume(1f, 0f);
            Assert.Equal(0f, playlist.PlaylistVolume);
            controller.ShouldFade = true;
            controller.FadeToVolume(0.5f, 0f);
            Assert.Equal(0.5f * 0.25f * 0.8f, playlist.PlaylistVolume, 4);
        }

        [Fact]
        public void CustomMusicFoldersBecomeGameplayPlaylists()
        {
            string cwd = Directory.GetCurrentDirectory();
            string root = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
            GameHarness.MakeMusicFolder(root, "MyBand", "one.ogg", "two.wav", "notes.txt");
            try
            {
                Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
                Directory.SetCurrentDirectory(root);
                MusicManager.Instance.LoadMusic();

                Assert.Equal("MyBand", MusicManager.Instance.GameplaySettingsList.Last().PlaylistName);
                DarkTonic.MasterAudio.MasterAudio.Playlist playlist = DarkTonic.MasterAudio.MasterAudio.Instance.musicPlaylists.Single(p => p.playlistName == "MyBand");
                Assert.Equal(new[] { "one", "two" }, playlist.MusicSettings.Select(s => s.alias).OrderBy(a => a).ToArray());
                for (int i = 0; i < 7; i++)
                {
                    MusicManager.Instance.NextGameplaySong();
                }
                MusicManager.Instance.LoadCurrentGameplayMusic();
                Assert.Equal("MyBand", MusicManager.Instance.GameplayMusicController.Settings.PlaylistName);
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }
        }

        [Fact]
        public void AMissingMusicFolderThrows()
        {
            string cwd = Directory.GetCurrentDirectory();
            try
            {
                Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
                string empty = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(empty);
                Directory.SetCurrentDirectory(empty);

                Assert.Throws<DirectoryNotFoundException>(() => MusicManager.Instance.LoadMusic());
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }
        }
    }
}
