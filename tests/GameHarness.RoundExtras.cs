// Test helpers for a round's extras: a tournament set going before the main scene loads, the round's music state.
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Tournaments;
using EngineStandIn;
using Player;

namespace Tests
{
    public static partial class GameHarness
    {
        /// <summary>
        /// Past the title into the main scene, with a started
        /// tournament of the missions for the teams saved before the main scene loads (as a restart finds it).
        /// </summary>
        public static Tournament BootToTournament(string[] missionIDs, string[] teams, int seed)
        {
            Tournament tournament = null;
            bool booted = BootToMainScene(() =>
            {
                RecordUnlockStepsDone(true);
                TournamentSettings settings = new TournamentSettings { Name = "Cup", Seed = seed };
                settings.MissionIDs.AddRange(missionIDs);
                settings.TeamNames.AddRange(teams);
                TournamentManager.Instance.CurrentTournament = new Tournament(settings);
                TournamentManager.Instance.CurrentTournament.Start();
                tournament = TournamentManager.Instance.CurrentTournament;
            });
            return booted ? TournamentManager.Instance.CurrentTournament : null;
        }

        /// <summary>
        /// A round of one Wires module with the time limit, its gameplay music the named built-in playlist (the only one
        /// left to pick from); runs until the round has started.
        /// </summary>
        public static GameplayState StartMusicRound(string playlist, float timeLimit)
        {
            Assets.Scripts.Missions.Mission mission = UnityEngine.ScriptableObject.CreateInstance<Assets.Scripts.Missions.Mission>();
            mission.name = "testmission";
            mission.GeneratorSetting = RoundSetting(timeLimit, 3, Assets.Scripts.Missions.ComponentTypeEnum.Wires);
            PrepareRound(ModMission.CUSTOM_MISSION_ID, mission, 3);
            MusicManager.Instance.GameplaySettingsList.RemoveAll(s => s.PlaylistName != playlist);
            UnityEngine.SceneManagement.SceneManager.LoadScene("gameplayScene");
            Engine.RunUntil(() => SceneManager.Instance != null && SceneManager.Instance.GameplayState != null && SceneManager.Instance.GameplayState.RoundStarted, 2000);
            return SceneManager.Instance.GameplayState;
        }

        /// <summary>A folder of custom gameplay music under the working folder: mods/music/gameplay/name with the files.</summary>
        public static string MakeMusicFolder(string root, string name, params string[] files)
        {
            string dir = Path.Combine(root, "mods", "music", "gameplay", name);
            Directory.CreateDirectory(dir);
            Directory.CreateDirectory(Path.Combine(root, "mods", "music", "setup"));
            foreach (string file in files)
            {
                File.WriteAllBytes(Path.Combine(dir, file), new byte[] { 1, 2, 3 });
            }
            return dir;
        }

        /// <summary>The track the gameplay music plays now, by its place in the playlist.</summary>
        public static int GameplaySongIndex()
        {
            return (int)typeof(GameplayMusicController).GetField("songIndex", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(MusicManager.Instance.GameplayMusicController);
        }
    }
}
