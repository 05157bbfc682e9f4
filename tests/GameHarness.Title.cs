// Test helpers for the title scene: reaching the "press to continue" prompt, the virtual gamepad's press, the log's errors.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EngineStandIn;
using log4net;
using Player;
using log4net.Appender;
using log4net.Core;
using log4net.Repository.Hierarchy;
using UnityEngine;

namespace Tests
{
    public static partial class GameHarness
    {
        /// <summary>The title scene's loading manager, or null when no title scene is loaded.</summary>
        public static LoadingManager Title
        {
            get { return UnityEngine.Object.FindObjectOfType<LoadingManager>(); }
        }

        /// <summary>Boots and runs frames until the title listens for "press to continue".</summary>
        public static bool BootToTitle()
        {
            Boot();
            return Engine.RunUntil(() => Title != null && Title.IsListeningForContinue, 900);
        }

        /// <summary>Stands in for the next scenes: each name loads a scene holding one object of that name.</summary>
        public static void MarkScenes(params string[] names)
        {
            foreach (string name in names)
            {
                string sceneName = name;
                Engine.RegisterScene(sceneName, () => new GameObject(sceneName));
            }
        }

        public static bool SceneLoaded(string markedName)
        {
            return GameObject.Find(markedName) != null;
        }

        /// <summary>
        /// Stands in for the main scene as far as the language screens go: a menu manager holding the player's
        /// language screen prefabs.
        /// </summary>
        public static void MarkMainSceneWithLanguageScreens()
        {
            Engine.RegisterScene("mainScene", () =>
            {
                MenuManager menu = Scenes.Make<MenuManager>("mainScene");
                menu.LanguageScreenPrefab = Scenes.LanguageScreenAsset();
                menu.LanguageConfirmScreenPrefab = Scenes.LanguageConfirmScreenAsset();
            });
        }

        /// <summary>Runs frames until the menu manager's top screen is a T that takes input.</summary>
        public static T WaitForScreen<T>(int maxFrames = 300) where T : MenuScreen
        {
            Engine.RunUntil(() => MenuManager.Instance != null && MenuManager.Instance.CurrentScreen is T
                && KTInputManager.Instance.GetCurrentSelectable() != null, maxFrames);
            return MenuManager.Instance == null ? null : MenuManager.Instance.CurrentScreen as T;
        }

        /// <summary>Runs one of the automated player's steps to its end.</summary>
        public static bool Do(DefuseBot bot, System.Collections.IEnumerator step, int maxFrames = 120)
        {
            Coroutine running = bot.StartCoroutine(step);
            bool done = false;
            bot.StartCoroutine(After(running, () => done = true));
            return Engine.RunUntil(() => done, maxFrames);
        }

        private static System.Collections.IEnumerator After(Coroutine running, Action then)
        {
            yield return running;
            then();
        }

        public static DefuseBot NewBot()
        {
            return new GameObject("DefuseBot").AddComponent<DefuseBot>();
        }

        /// <summary>Presses select on the virtual gamepad as the automated player does on the title screen.</summary>
        public static DefuseBot PressSelectOnTitle()
        {
            DefuseBot bot = new GameObject("DefuseBot").AddComponent<DefuseBot>();
            bot.StartCoroutine(bot.ProgressPastTitleScreen());
            return bot;
        }

        /// <summary>Collects the log's errors (log4net, which the engine's log also reaches) until disposed.</summary>
        public sealed class ErrorLog : IDisposable
        {
            private readonly Hierarchy repository;
            private readonly List<string> errors = new List<string>();
            private MemoryAppender memory;

            public ErrorLog()
            {
                repository = (Hierarchy)LogManager.GetRepository(typeof(Preloader).Assembly);
                repository.ConfigurationChanged += Attach;
                Attach(null, null);
            }

            public List<string> Errors
            {
                get
                {
                    Collect();
                    return errors;
                }
            }

            // A new configuration closes the old appenders, so each configuration gets a new one.
            private void Attach(object sender, EventArgs e)
            {
                Collect();
                memory = new MemoryAppender();
                memory.Threshold = Level.Error;
                repository.Root.AddAppender(memory);
            }

            private void Collect()
            {
                if (memory != null)
                {
                    errors.AddRange(memory.PopAllEvents().Select(e => e.LoggerName + ": " + e.RenderedMessage));
                }
            }

            public void Dispose()
            {
                repository.ConfigurationChanged -= Attach;
                if (repository.Root.Appenders.Contains(memory))
                {
                    repository.Root.RemoveAppender(memory);
                }
            }
        }
    }
}
