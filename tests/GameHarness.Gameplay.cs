// Test helper: starts a gameplay round from the player's gameplay scene, as a retry or the loading scene does.
using System.Collections;
using EngineStandIn;
using UnityEngine;

namespace Tests
{
    public static partial class GameHarness
    {
        /// <summary>
        /// Boots the game, makes the services the title scene leaves behind when it has not run,
        /// and loads the gameplay scene for the mission and seed; runs until the round has started.
        /// </summary>
        public static GameplayState StartRound(string missionId, int seed)
        {
            return StartRound(missionId, null, seed);
        }

        /// <summary>
        /// A round of a custom mission (as a mod mission runs) of the given module types, one
        /// each, with the time limit and strikes given.
        /// </summary>
        public static GameplayState StartRound(int seed, float timeLimit, int numStrikes, params Assets.Scripts.Missions.ComponentTypeEnum[] types)
        {
            return StartRound(seed, RoundSetting(timeLimit, numStrikes, types));
        }

        /// <summary>A round of a custom mission (as a mod mission runs) with the generator setting.</summary>
        public static GameplayState StartRound(int seed, Assets.Scripts.Missions.GeneratorSetting setting, bool pacingEvents = false)
        {
            Assets.Scripts.Missions.Mission mission = ScriptableObject.CreateInstance<Assets.Scripts.Missions.Mission>();
            mission.name = "testmission";
            mission.PacingEventsEnabled = pacingEvents;
            mission.GeneratorSetting = setting;
            return StartRound(ModMission.CUSTOM_MISSION_ID, mission, seed);
        }

        /// <summary>A generator setting with one pool of each module type.</summary>
        public static Assets.Scripts.Missions.GeneratorSetting RoundSetting(float timeLimit, int numStrikes, params Assets.Scripts.Missions.ComponentTypeEnum[] types)
        {
            Assets.Scripts.Missions.GeneratorSetting setting = new Assets.Scripts.Missions.GeneratorSetting { TimeLimit = timeLimit, NumStrikes = numStrikes, OptionalWidgetCount = 5, TimeBeforeNeedyActivation = 5f };
            foreach (Assets.Scripts.Missions.ComponentTypeEnum type in types)
            {
                Assets.Scripts.Missions.ComponentPool pool = new Assets.Scripts.Missions.ComponentPool();
                pool.ComponentTypes.Add(type);
                setting.ComponentPools.Add(pool);
            }
            return setting;
        }

        private static GameplayState StartRound(string missionId, Assets.Scripts.Missions.Mission customMission, int seed)
        {
            PrepareRound(missionId, customMission, seed);
            UnityEngine.SceneManagement.SceneManager.LoadScene("gameplayScene");
            Engine.RunUntil(() => SceneManager.Instance != null && SceneManager.Instance.GameplayState != null && SceneManager.Instance.GameplayState.RoundStarted, 2000);
            return SceneManager.Instance.GameplayState;
        }

        /// <summary>A booted game with the round's choices set, as the setup room leaves them.</summary>
        public static void PrepareRound(string missionId, Assets.Scripts.Missions.Mission customMission, int seed)
        {
            NewWorld();
            Boot();
            // Where the player has a title scene, it makes the long-lived objects once; the round
            // is loaded when the title waits for "press to continue".
            int frames = 0;
            Engine.RunUntil(() =>
            {
                frames++;
                LoadingManager title = Object.FindObjectOfType<LoadingManager>();
                return title != null ? title.IsListeningForContinue : frames > 60;
            }, 900);
            DropHeldSceneLoads();
            EnsureRoundServices();
            GameplayState.MissionToLoad = missionId;
            GameplayState.FreeplaySettings = null;
            GameplayState.CustomMission = customMission;
            GameplayState.BombSeedToUse = seed;
            // One frame lets the services' Start keep them across the scene load, as on the title.
            Engine.Step();
        }

        /// <summary>The title's background load of the main scene (held until the player continues) is dropped, so the round's scene loads instead.</summary>
        private static void DropHeldSceneLoads()
        {
            foreach (string field in new[] { "pendingLoads", "pendingOps" })
            {
                ((System.Collections.IList)typeof(Engine).GetField(field, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null)).Clear();
            }
        }

        /// <summary>The long-lived objects that the title scene makes once, where it has not made them.</summary>
        public static void EnsureRoundServices()
        {
            if (!Assets.Scripts.Platform.AbstractPlatformUtil.Instance.IsInitialized)
            {
                Assets.Scripts.Platform.AbstractPlatformUtil.Instance.LateInitialize();
            }
            if (MusicManager.Instance == null)
            {
                GameObject music = Resources.Load<GameObject>("All/Prefabs/MusicManager");
                if (music != null)
                {
                    Object.Instantiate(music);
                }
                else
                {
                    GameObject go = new GameObject("MusicManager");
                    go.SetActive(false);
                    MusicManager manager = go.AddComponent<MusicManager>();
                    go.AddComponent<DarkTonic.MasterAudio.PlaylistController>();
                    manager.GameplayMusicController = go.AddComponent<GameplayMusicController>();
                    go.SetActive(true);
                }
            }
            if (DarkTonic.MasterAudio.MasterAudio.Instance == null)
            {
                GameObject mixer = Resources.Load<GameObject>("All/Prefabs/MasterAudioKtane");
                if (mixer != null)
                {
                    Object.Instantiate(mixer);
                }
                else
                {
                    DarkTonic.MasterAudio.MasterAudio audio = new GameObject("MasterAudio").AddComponent<DarkTonic.MasterAudio.MasterAudio>();
                    Object.DontDestroyOnLoad(audio.gameObject);
                    foreach (GameplayMusicController.GameplayPlaylistSettings settings in MusicManager.Instance.GameplaySettingsList)
                    {
                        DarkTonic.MasterAudio.MasterAudio.Playlist playlist = new DarkTonic.MasterAudio.MasterAudio.Playlist { playlistName = settings.PlaylistName };
                        for (int i = 0; i < 4; i++)
                        {
                            playlist.MusicSettings.Add(new DarkTonic.MasterAudio.MusicSetting { songName = settings.PlaylistName + i });
                        }
                        audio.musicPlaylists.Add(playlist);
                    }
                }
            }
            if (LoadingOverlay.Instance == null)
            {
                new GameObject("LoadingOverlay").AddComponent<LoadingOverlay>();
            }
            if (!Assets.Scripts.DemoManager.Instance.Initialized)
            {
                Assets.Scripts.DemoManager.Instance.Initialize();
            }
            if (!Assets.Scripts.Stats.StatsManager.Instance.Initialized)
            {
                Assets.Scripts.Stats.StatsManager.Instance.Initialize();
            }
            KTInputManager.Instance.SetControlType(Assets.Scripts.Input.ControlType.Gamepad, false);
            if (ModManager.Instance == null)
            {
                new GameObject("ModManager").AddComponent<ModManager>();
            }
        }

        /// <summary>
        /// The bomb's layout: each slot's module type by face and anchor, then the widgets with
        /// their edgework answers.
        /// </summary>
        public static string DescribeBomb(Bomb bomb)
        {
            System.Collections.Generic.List<string> parts = new System.Collections.Generic.List<string>();
            foreach (BombComponent component in bomb.BombComponents)
            {
                Transform anchor = component.transform.parent;
                parts.Add(anchor.parent.name + "/" + anchor.name + "=" + component.ComponentType);
            }
            parts.Add("serial=" + WidgetHelpers.GetSerialNumber(bomb.WidgetManager));
            parts.Add("batteries=" + WidgetHelpers.GetTotalBatteries(bomb.WidgetManager));
            parts.Add("indicators=" + string.Join(",", WidgetHelpers.GetIndicatorLabels(bomb.WidgetManager)));
            foreach (Widget widget in bomb.GetComponentsInChildren<Widget>())
            {
                parts.Add(widget.GetType().Name + "@" + widget.transform.parent.name);
            }
            return string.Join(";", parts);
        }

        /// <summary>Runs frames of simulated seconds.</summary>
        public static void RunGameSeconds(float seconds)
        {
            Engine.Run(Mathf.CeilToInt(seconds * 60f));
        }

        /// <summary>The game's test bot, on its own object in the round.</summary>
        public static DefuseBot AddDefuseBot()
        {
            return new GameObject("DefuseBot").AddComponent<DefuseBot>();
        }

        /// <summary>Runs a coroutine (a solver step) on a helper object until it ends or the frames run out.</summary>
        public static bool RunBotRoutine(IEnumerator routine, int maxFrames = 3000)
        {
            bool done = false;
            BotRunner runner = new GameObject("CoroutineRunner").AddComponent<BotRunner>();
            runner.StartCoroutine(WrapBotRoutine(routine, () => done = true));
            Engine.RunUntil(() => done, maxFrames);
            Object.Destroy(runner.gameObject);
            return done;
        }

        /// <summary>Runs a coroutine (the bot) for the simulated seconds, calling the check each frame.</summary>
        public static void RunBotRoutineFor(IEnumerator routine, float seconds, System.Action eachFrame)
        {
            BotRunner runner = new GameObject("CoroutineRunner").AddComponent<BotRunner>();
            runner.StartCoroutine(routine);
            int frames = Mathf.CeilToInt(seconds * 60f);
            for (int i = 0; i < frames; i++)
            {
                Engine.Step();
                eachFrame();
            }
            Object.Destroy(runner.gameObject);
        }

        private static IEnumerator WrapBotRoutine(IEnumerator routine, System.Action onDone)
        {
            yield return routine;
            onDone();
        }

        private class BotRunner : MonoBehaviour
        {
        }
    }
}
