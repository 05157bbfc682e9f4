// Save data kept in the persistent data folder and read back on the next start, and the records.
using System.IO;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Missions;
using Assets.Scripts.Progression;
using Assets.Scripts.Records;
using Assets.Scripts.Settings;
using Assets.Scripts.Stats;
using EngineStandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SaveDataTests
    {
        [Fact]
        public void PlayerSettingsAreReadBackOnTheNextStart()
        {
            // NewWorld returns the data folder it set up; the test keeps it so that the second
            // world can be pointed at the same folder.
            string dir = GameHarness.NewWorld();
            GameHarness.Boot();
            PlayerSettingsManager.Instance.PlayerSettings.MusicVolume = 33;
            // The value reaches the next start only through this explicit save, so the read-back
            // below depends on it.
            PlayerSettingsManager.Instance.SavePlayerSettings();

            // Giving NewWorld the kept folder simulates the next start: the settings now come from
            // the file that was saved, not from memory.
            GameHarness.NewWorld(dir);
            GameHarness.Boot();

            Assert.Equal(33, PlayerSettingsManager.Instance.PlayerSettings.MusicVolume);
        }

        [Fact]
        public void AnUnreadableSettingsFileIsReplacedByDefaults()
        {
            string dir = GameHarness.NewWorld();
            // Text that is not valid settings XML is put in place before the boot, so startup has
            // to deal with a file it cannot read.
            File.WriteAllText(Path.Combine(dir, "playerSettings.xml"), "<not settings");
            GameHarness.Boot();

            // 100 is the volume the test expects from the defaults, which shows the unreadable
            // content was not used.
            Assert.Equal(100, PlayerSettingsManager.Instance.PlayerSettings.MusicVolume);
            // The unreadable file is not merely ignored; it is overwritten with a PlayerSettings
            // document.
            Assert.Contains("<PlayerSettings", File.ReadAllText(Path.Combine(dir, "playerSettings.xml")));
        }

        [Fact]
        public void ProgressionIsReadBackOnTheNextStart()
        {
            string dir = GameHarness.NewWorld();
            GameHarness.Boot();
            ProgressionManager.Instance.RecordBeatMission("firsttime");
            // Beating the mission is saved explicitly before the restart, as with the player
            // settings.
            ProgressionManager.Instance.WriteProgressionSaveData();

            GameHarness.NewWorld(dir);
            GameHarness.Boot();

            Assert.True(ProgressionManager.Instance.HasBeatenMission("firsttime"));
            // The test expects freeplay to be open after the restart, with "firsttime" as the only
            // mission recorded beaten.
            Assert.True(ProgressionManager.Instance.CanPlayFreeplay());
        }

        [Fact]
        public void ModAndDemoSettingsAreWrittenWithDefaultsAndReadBack()
        {
            string dir = GameHarness.NewWorld();
            GameHarness.Boot();
            ModSettingsManager.Instance.Initialize();
            DemoManager.Instance.Initialize();
            // Both managers load asynchronously, so the test steps the engine until both report
            // Initialized, bounded by 60; the result is not asserted.
            Engine.RunUntil(() => ModSettingsManager.Instance.Initialized && DemoManager.Instance.Initialized, 60);
            ModSettingsManager.Instance.ModSettings.DisabledModPaths = new[] { "mods/off" };
            ModSettingsManager.Instance.SaveModSettings();
            // The demo settings file is expected even though nothing saved it explicitly, so
            // initializing writes it with defaults.
            Assert.True(File.Exists(Path.Combine(dir, "demoSettings.xml")));

            GameHarness.NewWorld(dir);
            GameHarness.Boot();
            // After the restart only the mod settings are initialized and awaited, because they
            // are all the assertion reads.
            ModSettingsManager.Instance.Initialize();
            Engine.RunUntil(() => ModSettingsManager.Instance.Initialized, 60);

            Assert.Equal(new[] { "mods/off" }, ModSettingsManager.Instance.ModSettings.DisabledModPaths);
        }

        [Fact]
        public void StatsAreClampedAndReadBack()
        {
            string dir = BootStats(null);
            // The first world's stat changes are: strikes 0 + 2 = 2; the basics 0 - 5, read back
            // as 0, so it does not drop below zero; module type progress set to 11 and then raised
            // by 1.
            StatsManager.Instance.RecordStatChange(StatsIDs.STAT_STRIKES, 2);
            StatsManager.Instance.RecordStatChange(StatsIDs.STAT_THE_BASICS, -5);
            StatsManager.Instance.ReplaceStatValue(StatsIDs.STAT_MODULE_TYPE_PROGRESS, 11);
            StatsManager.Instance.RecordStatChange(StatsIDs.STAT_MODULE_TYPE_PROGRESS, 1);
            // The changes are written once, after all four calls, and then checked only after a
            // fresh start over the same folder.
            StatsManager.Instance.WriteStatsSaveData();

            BootStats(dir);

            Assert.Equal(2, StatsManager.Instance.GetStatIntValue(StatsIDs.STAT_STRIKES));
            Assert.Equal(0, StatsManager.Instance.GetStatIntValue(StatsIDs.STAT_THE_BASICS));
            // The progress stays at 11 after the +1, so the test expects it to stop at that value
            // rather than reach 12.
            Assert.Equal(11, StatsManager.Instance.GetStatIntValue(StatsIDs.STAT_MODULE_TYPE_PROGRESS));
        }

        [Fact]
        public void ADefusedMissionsStatsAndDisarmedModuleTypesAreSavedAndReadBack()
        {
            // The unlock steps are recorded as done during the boot to the main scene, so a
            // mission can be started straight away.
            Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
            // The folder is read from the running world because BootToMainScene does not return
            // it, and BootStats needs it for the restart.
            string dir = Application.persistentDataPath;
            SceneManager.Instance.StartMission("onestepup", 12);
            Assert.True(Engine.RunUntil(() => SceneManager.Instance != null && SceneManager.Instance.GameplayState != null && SceneManager.Instance.GameplayState.RoundStarted, 3000));
            // The distinct types of solvable components are counted before the bomb is solved, so
            // the count can be compared with the saved progress afterwards.
            int types = SceneManager.Instance.GameplayState.Bomb.BombComponents.Where(c => c.IsSolvable).Select(c => c.ComponentType).Distinct().Count();
            Assert.True(GameHarness.RunBotRoutine(GameHarness.AddDefuseBot().SolveBomb(), 20000));
            // The test waits for the post-game state before saving, so the finished round is
            // already reflected in the saved data.
            Assert.True(Engine.RunUntil(() => SceneManager.Instance.CurrentState == SceneManager.State.PostGame, 1200));
            SceneManager.Instance.SaveData();

            // Only the stats are reloaded over the same folder; the progression lookup below also
            // reads what SaveData wrote.
            BootStats(dir);

            // The test expects four modules disarmed and one bomb defused from this single round.
            Assert.Equal(4, StatsManager.Instance.GetStatIntValue(StatsIDs.STAT_MODULES_DISARMED));
            Assert.Equal(1, StatsManager.Instance.GetStatIntValue(StatsIDs.STAT_BOMBS_DEFUSED));
            Assert.True(StatsManager.Instance.GetAchievementUnlocked(StatsIDs.ACHIEVEMENT_ID_FIRST_BOMB));
            // The mission's section (the second) counts its one mission beaten.
            Assert.Equal(1, StatsManager.Instance.GetStatIntValue(StatsIDs.STAT_THE_BASICS));
            Assert.Equal(types, ProgressionManager.Instance.GetDisarmedComponentTypes().Length);
            // The distinct-type count from before the solve is expected both as the list of
            // disarmed types and as the module type progress stat.
            Assert.Equal(types, StatsManager.Instance.GetStatIntValue(StatsIDs.STAT_MODULE_TYPE_PROGRESS));
        }

        [Fact]
        public void ASectionsLastMissionDefusedUnlocksTheSectionsAchievement()
        {
            Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
            // Sections[2] is the third entry of the table of contents; every mission in it except
            // "ahiddenmessage" is recorded as beaten in memory, without a save, so defusing that
            // one mission completes the section.
            foreach (string id in MissionManager.Instance.MissionDB.TableOfContents.Sections[2].MissionIDs.Where(id => id != "ahiddenmessage"))
            {
                ProgressionManager.Instance.RecordBeatMission(id);
            }
            System.Collections.Generic.List<string> unlocked = new System.Collections.Generic.List<string>();
            // The handler is attached before the round so that an achievement unlocked during the
            // post-game is collected; only the id is kept.
            StatsManager.Instance.OnAchievementUnlocked += (id, first) => unlocked.Add(id);

            SceneManager.Instance.StartMission("ahiddenmessage", 12);
            Assert.True(Engine.RunUntil(() => SceneManager.Instance != null && SceneManager.Instance.GameplayState != null && SceneManager.Instance.GameplayState.RoundStarted, 3000));
            Assert.True(GameHarness.RunBotRoutine(GameHarness.AddDefuseBot().SolveBomb(), 20000));
            Assert.True(Engine.RunUntil(() => SceneManager.Instance.CurrentState == SceneManager.State.PostGame, 1200));

            // The test expects 7 for the section's stat once the last mission is defused, and it
            // checks the live stats without any save or restart.
            Assert.Equal(7, StatsManager.Instance.GetStatIntValue(StatsIDs.STAT_MODERATE));
            Assert.Contains(StatsIDs.ACHIEVEMENT_ID_ALL_MODERATE, unlocked);
        }

        [Fact]
        public void TheBestDefusedRoundIsKeptPerMission()
        {
            string dir = GameHarness.NewWorld();
            GameHarness.Boot();
            // MissionManager is initialized before RecordManager in the first world; after the
            // restart only RecordManager is initialized before the lookup.
            MissionManager.Instance.Initialize();
            RecordManager.Instance.Initialize();
            Engine.RunUntil(() => RecordManager.Instance.Initialized, 60);
            // A mission asset is made in code with a 300 time limit and 3 strikes, so no mission
            // database entry is needed.
            Mission mission = ScriptableObject.CreateInstance<Mission>();
            mission.name = "testmission";
            mission.GeneratorSetting = new GeneratorSetting { TimeLimit = 300f, NumStrikes = 3 };
            PlayRound(mission, GameResultEnum.Defused, 100f);
            PlayRound(mission, GameResultEnum.Defused, 200f);
            // Two defused rounds with 100 and 200 are followed by a round lost to strikes with 10;
            // the record read back after the restart has TimeRemaining 200, so the lost round does
            // not replace the kept one.
            PlayRound(mission, GameResultEnum.ExplodedDueToStrikes, 10f);
            RecordManager.Instance.WriteRecordsSaveData();

            GameHarness.NewWorld(dir);
            GameHarness.Boot();
            RecordManager.Instance.Initialize();
            Engine.RunUntil(() => RecordManager.Instance.Initialized, 60);

            Assert.Equal(200f, RecordManager.Instance.GetBestRecordForMission("testmission").TimeRemaining);
        }

        /// <summary>A new world over the data folder (a new folder when null), booted, with its stats loaded; the folder.</summary>
        private static string BootStats(string dir)
        {
            dir = GameHarness.NewWorld(dir);
            GameHarness.Boot();
            // The stat IDs are initialized before the manager that looks them up, and BootStats
            // then waits for the manager's asynchronous load.
            StatsIDs.Initialize();
            StatsManager.Instance.Initialize();
            Engine.RunUntil(() => StatsManager.Instance.Initialized, 60);
            return dir;
        }

        /// <summary>
        /// Runs one round through the record manager in the order it needs: start, set result,
        /// finalize. The two nulls are the round's other arguments, and the elapsed value is passed
        /// as both times.
        /// </summary>
        private static void PlayRound(Mission mission, GameResultEnum result, float elapsed)
        {
            RecordManager.Instance.StartNewRound(mission, null, null);
            RecordManager.Instance.SetResult(result, elapsed, elapsed);
            RecordManager.Instance.FinalizeRound();
        }
    }
}
