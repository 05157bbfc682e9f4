// Test helpers for the main scene: past the title into the main scene, the unlock steps done first, the bot's moves.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Repository.Hierarchy;
using Assets.Scripts.AutomatedTesting;
using Assets.Scripts.Missions;
using Assets.Scripts.Progression;
using Assets.Scripts.Records;
using Assets.Scripts.Rules;
using Assets.Scripts.Settings;
using Player;
using EngineStandIn;
using UnityEngine;

namespace Tests
{
    public static partial class GameHarness
    {
        /// <summary>The unlock steps a returning player has done: overview watched, bomb class unlocked, controls tutorial done.</summary>
        public static void RecordUnlockStepsDone(bool firstMissionBeaten)
        {
            ProgressionManager.Instance.RecordHasWatchedGameOverview();
            ProgressionManager.Instance.RecordUnlockedBombClass(RuleManager.Instance.GetManualVersion());
            ProgressionManager.Instance.RecordHasCompletedControlsTutorial();
            if (firstMissionBeaten)
            {
                ProgressionManager.Instance.RecordBeatMission("firsttime");
            }
        }

        /// <summary>
        /// A new world, past the title into the main scene until its first stage is entered. The progression
        /// step runs once the title has loaded the save (before the main scene picks its first stage).
        /// </summary>
        public static bool BootToMainScene(System.Action progression = null, string dir = null)
        {
            NewWorld(dir);
            if (!BootToTitle())
            {
                return false;
            }
            PressSelectOnTitle();
            if (!Engine.RunUntil(() => ProgressionManager.Instance.Initialized, 600))
            {
                return false;
            }
            if (progression != null)
            {
                progression();
            }
            return Engine.RunUntil(() => SceneManager.Instance != null && SceneManager.Instance.CurrentState != SceneManager.State.Transitioning, 900);
        }

        /// <summary>
        /// The log's errors until disposed, kept across the game's reconfigurations of log4net (each one closes the
        /// appenders it drops, so a new one is added after it).
        /// </summary>
        public sealed class MainErrorLog : IDisposable
        {
            private readonly Hierarchy repository;
            private readonly List<MemoryAppender> memories = new List<MemoryAppender>();
            private readonly Level threshold;

            /// <param name="threshold">The lowest level kept: errors unless another is given.</param>
            public MainErrorLog(Level threshold = null)
            {
                this.threshold = threshold ?? Level.Error;
                repository = (Hierarchy)LogManager.GetRepository(typeof(Preloader).Assembly);
                repository.ConfigurationChanged += Attach;
                Attach(null, null);
            }

            public List<string> Errors
            {
                get { return memories.SelectMany(m => m.GetEvents()).Select(e => e.LoggerName + ": " + e.RenderedMessage).ToList(); }
            }

            public List<string> Messages
            {
                get { return memories.SelectMany(m => m.GetEvents()).Select(e => e.RenderedMessage).ToList(); }
            }

            private void Attach(object sender, EventArgs e)
            {
                MemoryAppender memory = new MemoryAppender();
                memory.Threshold = threshold;
                memories.Add(memory);
                repository.Root.AddAppender(memory);
            }

            public void Dispose()
            {
                repository.ConfigurationChanged -= Attach;
                foreach (MemoryAppender memory in memories)
                {
                    if (repository.Root.Appenders.Contains(memory))
                    {
                        repository.Root.RemoveAppender(memory);
                    }
                }
            }
        }

        /// <summary>A bot of the game's own (the automated player), for its moves through the rooms.</summary>
        public static DefuseBot MainBot()
        {
            if (TestManager.Instance == null)
            {
                // The bot's waits time out through the test manager's coroutines; disabled, it runs no test list.
                new GameObject("TestManager").AddComponent<TestManager>().enabled = false;
            }
            // Kept through scene loads, as the test fixtures that hold it are.
            GameObject bot = new GameObject("DefuseBot");
            UnityEngine.Object.DontDestroyOnLoad(bot);
            return bot.AddComponent<DefuseBot>();
        }

        /// <summary>
        /// A round's result shown as the gameplay scene shows it: from the setup room, the post-game stage of the
        /// player's prefab under the SceneManager, a round recorded with the result, then the stage entered.
        /// </summary>
        public static PostGameState ShowResultAfterRound(string missionID, FreeplaySettings freeplay, GameResultEnum result)
        {
            if (!BootToMainScene(() => RecordUnlockStepsDone(true)))
            {
                return null;
            }
            PostGameState postGame = UnityEngine.Object.Instantiate(Engine.BuildAsset(Scenes.BuildMainPostGameState)).GetComponent<PostGameState>();
            postGame.transform.parent = SceneManager.Instance.transform;
            SceneManager.Instance.SetupState.ExitState();
            Mission mission = freeplay != null ? FreeplayMissionGenerator.Generate(freeplay) : MissionManager.Instance.GetMission(missionID);
            RecordManager.Instance.StartNewRound(mission, null, freeplay);
            RecordManager.Instance.SetResult(result, 30f, 30f);
            if (result == GameResultEnum.Defused && freeplay == null)
            {
                ProgressionManager.Instance.RecordBeatMission(missionID);
            }
            // What SceneManager.EnterPostGameState does once the round's stage is gone.
            typeof(SceneManager).GetProperty("CurrentState").SetValue(SceneManager.Instance, SceneManager.State.PostGame);
            postGame.EnterState(result == GameResultEnum.Defused);
            return postGame;
        }

        /// <summary>A dossier page's entry by its name.</summary>
        public static Selectable Entry(Component page, string name)
        {
            foreach (Selectable entry in page.GetComponentsInChildren<Selectable>(true))
            {
                if (entry.name == name)
                {
                    return entry;
                }
            }
            return null;
        }

        /// <summary>Runs one of the bot's routines to its end.</summary>
        public static bool RunMainBot(DefuseBot bot, IEnumerator routine, int maxFrames = 3000)
        {
            bool done = false;
            bot.StartCoroutine(MainWrap(routine, () => done = true));
            return Engine.RunUntil(() => done, maxFrames);
        }

        private static IEnumerator MainWrap(IEnumerator routine, System.Action onDone)
        {
            yield return routine;
            onDone();
        }
    }
}
