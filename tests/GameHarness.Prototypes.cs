// Test helper: a round whose bomb holds one prototype module, drawn by the bomb generator like a standard one.
using System.Linq;
using Assets.Scripts.Missions;
using EngineStandIn;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace Tests
{
    public static partial class GameHarness
    {
        /// <summary>
        /// Starts a round of one module drawn from the prototype prefab: the prefab is given a type
        /// no standard module has and added to the round's bomb generator before the bomb is built.
        /// Returns the module on the bomb, activated.
        /// </summary>
        public static T StartPrototypeRound<T>(int seed, System.Func<BombComponent> buildPrefab, float timeLimit = 300f) where T : BombComponent
        {
            Mission mission = ScriptableObject.CreateInstance<Mission>();
            mission.name = "prototypemission";
            mission.GeneratorSetting = RoundSetting(timeLimit, 3, ComponentTypeEnum.Mod);
            PrepareRound(ModMission.CUSTOM_MISSION_ID, mission, seed);
            PrototypeErrors.Clear();
            Application.logMessageReceived -= KeepPrototypeError;
            Application.logMessageReceived += KeepPrototypeError;
            BombComponent prefab = buildPrefab();
            prefab.ComponentType = ComponentTypeEnum.Mod;
            UnityAction<Scene, LoadSceneMode> addPrefab = (scene, mode) =>
            {
                foreach (BombGenerator generator in Object.FindObjectsOfType<BombGenerator>())
                {
                    generator.ComponentPrefabs.Insert(0, prefab);
                }
            };
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += addPrefab;
            UnityEngine.SceneManagement.SceneManager.LoadScene("gameplayScene");
            Engine.RunUntil(() => SceneManager.Instance != null && SceneManager.Instance.GameplayState != null && SceneManager.Instance.GameplayState.RoundStarted, 2000);
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= addPrefab;
            return SceneManager.Instance.GameplayState.Bomb.BombComponents.OfType<T>().Single();
        }

        /// <summary>The errors and exceptions logged since the prototype round began.</summary>
        public static readonly System.Collections.Generic.List<string> PrototypeErrors = new System.Collections.Generic.List<string>();

        private static void KeepPrototypeError(string text, string stackTrace, LogType type)
        {
            if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
            {
                PrototypeErrors.Add(text);
            }
        }

        /// <summary>
        /// Plays the rhythm module as a player who knows the rules: presses the start button, then
        /// acts on each part the machine shows inside the valid window, leaving out the last part
        /// (the one that reaches the don't-cut number) unless told to act on it too. Runs until the
        /// module passes, strikes, or the frames run out.
        /// </summary>
        public static bool PlayRhythm(Assets.Scripts.Components.RhythmHeavenComponent module, bool actOnLast, int maxFrames = 3000)
        {
            System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            System.Reflection.FieldInfo validTime = typeof(Assets.Scripts.Components.RhythmHeavenComponent).GetField("isValidTime", flags);
            System.Reflection.FieldInfo queue = typeof(Assets.Scripts.Components.RhythmHeavenComponent).GetField("actionQueue", flags);
            System.Reflection.FieldInfo animating = typeof(SubComponentMachine).GetField("animatingCount", flags);
            PressPart(module.SubComponents.StartButton);
            return Engine.RunUntil(() =>
            {
                RhythmSubComponent current = module.SubComponents.CurrentSubComponent;
                bool last = ((System.Collections.Queue)queue.GetValue(module)).Count <= 1;
                if ((bool)validTime.GetValue(module) && (int)animating.GetValue(module.SubComponents) == 0 && current != module.SubComponents.NoSubComponent && !current.Interacted && (actOnLast || !last))
                {
                    current.GetComponent<Selectable>().HandleInteract();
                }
                return module.IsSolved || module.Bomb.NumStrikes > 0;
            }, maxFrames);
        }

        /// <summary>Presses a part through its selectable, as the player's interact button does, and lets a frame run.</summary>
        public static void PressPart(Component part)
        {
            part.GetComponent<Selectable>().HandleInteract();
            Engine.Step();
        }

        /// <summary>Releases a part through its selectable and lets a frame run.</summary>
        public static void ReleasePart(Component part)
        {
            part.GetComponent<Selectable>().OnInteractEnded();
            Engine.Step();
        }
    }
}
