// Test helpers for a round's extras: a tournament set going before the main scene loads, the round's music state.
using System.Collections.Generic;
using Assets.Scripts.Tournaments;
using EngineStandIn;
using Player;

namespace Tests
{
    public static partial class GameHarness
    {
        /// <summary>
        /// Past the title into a main scene whose setup room has its tournament whiteboard, with a started
        /// tournament of the missions for the teams saved before the main scene loads (as a restart finds it).
        /// </summary>
        public static Tournament BootToTournament(string[] missionIDs, string[] teams, int seed)
        {
            Tournament tournament = null;
            bool booted = BootToMainScene(() =>
            {
                RecordUnlockStepsDone(true);
                Engine.RegisterScene("mainScene", Scenes.BuildRoundMainScene);
                TournamentSettings settings = new TournamentSettings { Name = "Cup", Seed = seed };
                settings.MissionIDs.AddRange(missionIDs);
                settings.TeamNames.AddRange(teams);
                TournamentManager.Instance.CurrentTournament = new Tournament(settings);
                TournamentManager.Instance.CurrentTournament.Start();
                tournament = TournamentManager.Instance.CurrentTournament;
            });
            return booted ? TournamentManager.Instance.CurrentTournament : null;
        }

        /// <summary>The track the gameplay music plays now, by its place in the playlist.</summary>
        public static int GameplaySongIndex()
        {
            return (int)typeof(GameplayMusicController).GetField("songIndex", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(MusicManager.Instance.GameplayMusicController);
        }
    }
}
