// Test helpers for the developer tools: a tool's own scene, its context-menu commands, a pad held by hand, the log it writes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EngineStandIn;
using InControl;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Repository.Hierarchy;
using Player;
using TMPro;
using UnityEngine;

namespace Tests
{
    public static partial class GameHarness
    {
        private const string ToolSceneName = "toolTestScene";

        /// <summary>
        /// Loads a scene built by the builder as the engine loads a scene (all objects made first, then woken
        /// up) and runs its first frame.
        /// </summary>
        public static void LoadToolScene(Action builder)
        {
            Engine.RegisterScene(ToolSceneName, builder);
            UnityEngine.SceneManagement.SceneManager.LoadScene(ToolSceneName);
            Engine.Step();
        }

        /// <summary>Runs the component's [ContextMenu] command of that name, as the editor's menu does.</summary>
        public static void RunContextMenu(Component component, string item)
        {
            MethodInfo method = component.GetType()
                .GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Single(m => m.GetCustomAttributes<ContextMenu>().Any(a => a.menuItem == item));
            method.Invoke(component, null);
        }

        /// <summary>The size written in a PNG file's header.</summary>
        public static Vector2 PngSize(string file)
        {
            byte[] data = System.IO.File.ReadAllBytes(file);
            Assert(data.Length > 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G', file + " is no PNG");
            int w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            int h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return new Vector2(w, h);
        }

        private static void Assert(bool condition, string message)
        {
            if (!condition)
            {
                throw new InvalidOperationException(message);
            }
        }

        /// <summary>
        /// A demo scene over a booted game (as the title leaves it): the demo recorder's manager for the project in
        /// the state given, the gameplay scene's Prefabs and its SceneManager as the manager's prefab, and the fixed camera named FixedCam that
        /// stands for the head of a player without a headset. The second screen's own prefab (its manual is another
        /// job's) is a blank here: a player without a headset never reads it. The project's mission is the one of
        /// that ID in the game's missions. Runs until the round has started.
        /// </summary>
        public static DemoRecorderManager LoadDemoScene(DemoProject project, string missionId, DemoRecorderManager.DemoStateEnum state)
        {
            PrepareRound(null, null, 0);
            if (project != null)
            {
                Assets.Scripts.Missions.MissionManager.Instance.Initialize();
                project.Mission = Assets.Scripts.Missions.MissionManager.Instance.GetMission(missionId);
            }
            DemoRecorderManager manager = null;
            LoadToolScene(() =>
            {
                Scenes.BuildPrefabs();
                manager = Scenes.Make<DemoRecorderManager>("DemoRecorderManager");
                manager.DemoProject = project;
                manager.InitialState = state;
                manager.SceneManagerPrefab = Engine.BuildAsset(() =>
                {
                    SceneManager sceneManager = Scenes.Make<SceneManager>("SceneManager");
                    sceneManager.GameplayStatePrefab = Scenes.BuildGameplayState();
                    return sceneManager.gameObject;
                });
                manager.SecondScreenManagerPrefab = Engine.BuildAsset(() => new GameObject("SecondScreenManager"));
                manager.LoadingOverlayPrefab = Resources.Load<GameObject>("All/Prefabs/LoadingOverlay");
                Scenes.Make<Camera>("FixedCam").gameObject.AddComponent<AudioListener>();
            });
            Engine.RunUntil(() => SceneManager.Instance != null && SceneManager.Instance.GameplayState != null && SceneManager.Instance.GameplayState.RoundStarted, 2000);
            return manager;
        }

        /// <summary>
        /// The controls mock-ups over the setup room (the game booted into the main scene): a wall poster spawned by its
        /// parent, the poster mock-up whose setup-room prefab holds the poster's material override, one mock object for
        /// the PC mouse and one for the PS4 pad on the poster and on the dossier, and the dossier's two VR toggles (the
        /// "use non-VR mode" one off in non-VR, its twin off in VR).
        /// </summary>
        public static ControlsPosterMockup AddControlsMockups()
        {
            ControlsPoster posterPrefab = Engine.BuildAsset(() =>
            {
                ControlsPoster poster = Scenes.Make<ControlsPoster>("ControlsPoster");
                poster.ManualText = Scenes.Make<TextMeshPro>("ManualText", poster.gameObject);
                poster.ManualTextNoURL = Scenes.Make<TextMeshPro>("ManualTextNoURL", poster.gameObject);
                return poster.gameObject;
            }).GetComponent<ControlsPoster>();
            Wake<ControlsPosterParent>("ControlsPosterParent", null, parent => parent.ControlsPosterPrefab = posterPrefab.gameObject);

            ControlsPosterMockup mockup = Scenes.Make<ControlsPosterMockup>("ControlsPosterMockup");
            mockup.SetupRoomPrefab = Engine.BuildAsset(() =>
            {
                SetupRoom room = Scenes.Make<SetupRoom>("SetupRoom");
                ControlsPosterParent parent = Scenes.Make<ControlsPosterParent>("ControlsPosterParent", room.gameObject);
                MaterialOverride poster = Scenes.Make<MaterialOverride>("Poster", parent.gameObject);
                poster.InputBasedOverride = true;
                poster.PathToMouseMaterial = "Materials/ControlsPosterMouse";
                poster.PathToGamepadMaterial = "Materials/ControlsPosterGamepad";
                poster.PathToOculusTouchMaterial = "Materials/ControlsPosterTouch";
                return room.gameObject;
            }).GetComponent<SetupRoom>();
            mockup.MeshRenderer = Scenes.Make<MeshRenderer>("PosterQuad");
            mockup.MeshRenderer.sharedMaterial = Scenes.Blank();
            mockup.ControlsPosterPrefabs = new Dictionary<ControlsMockEnum, GameObject>
            {
                { ControlsMockEnum.PCMouse, new GameObject("PosterMouse") },
                { ControlsMockEnum.PS4Gamepad, new GameObject("PosterPS4") },
            };

            DossierControlsMockup dossierMockup = Scenes.Make<DossierControlsMockup>("DossierControlsMockup");
            dossierMockup.DossierControlsPrefabs = new Dictionary<ControlsMockEnum, GameObject>
            {
                { ControlsMockEnum.PCMouse, new GameObject("DossierMouse") },
                { ControlsMockEnum.PS4Gamepad, new GameObject("DossierPS4") },
            };
            MainMenu dossier = UnityEngine.Object.FindObjectOfType<MainMenu>();
            Wake<VRToggle>("UseNonVRMode", dossier.gameObject, toggle => toggle.DisableInNonVR = true);
            Wake<VRToggle>("UseVRMode", dossier.gameObject, toggle => toggle.DisableInVR = true);
            return mockup;
        }

        /// <summary>A new object holding T, its fields set before it wakes up, as a scene's objects are.</summary>
        private static T Wake<T>(string name, GameObject parent, Action<T> setFields) where T : Component
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            if (parent != null)
            {
                go.transform.SetParent(parent.transform, false);
            }
            T component = go.AddComponent<T>();
            setFields(component);
            go.SetActive(true);
            return component;
        }

        /// <summary>The test boot scene: the mod manager its boot reads at once, and the boot itself for mouse control.</summary>
        public static BrisanixTestLoadingManager BuildTestBootScene()
        {
            Scenes.Make<ModManager>("ModManager");
            BrisanixTestLoadingManager boot = Scenes.Make<BrisanixTestLoadingManager>("TestLoadingManager");
            boot.ControlType = Assets.Scripts.Input.ControlType.Mouse;
            return boot;
        }

        /// <summary>A room whose lighting set-ups, named by their index, differ only in their ambient colour.</summary>
        public static LightmapRoom LightmapRoomWithAmbients(params Color[] ambients)
        {
            LightmapRoom room = Scenes.Make<LightmapRoom>("LightmapRoom");
            room.LightingConfigs = ambients.Select((ambient, i) => new Assets.Scripts.Lightmapping.LightConfiguration
            {
                Name = i.ToString(),
                Ambient = ambient,
                Lights = new Light[0],
                LightmapInactiveGameObjects = new GameObject[0],
                RealtimeInactiveGameObjects = new GameObject[0],
                LightMapTextures = new Texture2D[0],
                RendererInfoData = new Assets.Scripts.Lightmapping.RendererInfo[0],
            }).ToArray();
            return room;
        }

        /// <summary>A pad in the player's hands: buttons held or tapped by the test, attached until disposed.</summary>
        public sealed class HandPad : InputDevice, IDisposable
        {
            private readonly HashSet<InputControlType> held = new HashSet<InputControlType>();
            private readonly HashSet<InputControlType> tapped = new HashSet<InputControlType>();

            public HandPad()
                : base("Hand pad")
            {
                foreach (InputControlType type in new[] { InputControlType.Action1, InputControlType.Action2, InputControlType.Action3, InputControlType.Action4, InputControlType.LeftBumper, InputControlType.RightBumper, InputControlType.LeftTrigger, InputControlType.RightTrigger })
                {
                    AddControl(type, type.ToString());
                }
                InputManager.AttachDevice(this);
            }

            public void Hold(InputControlType type, bool down)
            {
                if (down)
                {
                    held.Add(type);
                }
                else
                {
                    held.Remove(type);
                }
            }

            /// <summary>Down for the next frame only.</summary>
            public void Tap(InputControlType type)
            {
                tapped.Add(type);
            }

            public override void Update(ulong updateTick, float deltaTime)
            {
                foreach (InputControlType type in new[] { InputControlType.Action1, InputControlType.Action2, InputControlType.Action3, InputControlType.Action4, InputControlType.LeftBumper, InputControlType.RightBumper, InputControlType.LeftTrigger, InputControlType.RightTrigger })
                {
                    UpdateWithState(type, held.Contains(type) || tapped.Contains(type), updateTick, deltaTime);
                }
                tapped.Clear();
            }

            public void Dispose()
            {
                InputManager.DetachDevice(this);
            }
        }

        /// <summary>Every line the tools log, through the engine's log and through log4net, until disposed.</summary>
        public sealed class ToolLog : IDisposable
        {
            private readonly Hierarchy repository;
            private readonly List<MemoryAppender> memories = new List<MemoryAppender>();
            private readonly List<string> engineLines = new List<string>();
            private readonly bool wasConfigured;
            private bool reconfigured;

            public ToolLog()
            {
                wasConfigured = ((Hierarchy)LogManager.GetRepository(typeof(Preloader).Assembly)).Configured;
                repository = (Hierarchy)LogManager.GetRepository(typeof(Preloader).Assembly);
                repository.ConfigurationChanged += Attach;
                Attach(null, null);
                Application.logMessageReceived += Keep;
            }

            public List<string> Lines
            {
                get { return engineLines.Concat(memories.SelectMany(m => m.GetEvents()).Select(e => e.RenderedMessage)).ToList(); }
            }

            public List<string> Errors
            {
                get
                {
                    return memories.SelectMany(m => m.GetEvents()).Where(e => e.Level >= Level.Error).Select(e => e.RenderedMessage)
                        .Concat(engineLines.Where(l => l.StartsWith("Error: ") || l.StartsWith("Exception: "))).ToList();
                }
            }

            private void Keep(string text, string stackTrace, LogType type)
            {
                engineLines.Add((type == LogType.Log ? string.Empty : type + ": ") + text);
            }

            private void Attach(object sender, EventArgs e)
            {
                reconfigured |= sender != null;
                MemoryAppender memory = new MemoryAppender();
                memories.Add(memory);
                repository.Root.AddAppender(memory);
                repository.Configured = true;
            }

            public void Dispose()
            {
                Application.logMessageReceived -= Keep;
                repository.ConfigurationChanged -= Attach;
                foreach (MemoryAppender memory in memories)
                {
                    if (repository.Root.Appenders.Contains(memory))
                    {
                        repository.Root.RemoveAppender(memory);
                    }
                }
                if (!reconfigured)
                {
                    repository.Configured = wasConfigured;
                }
            }
        }
    }
}
